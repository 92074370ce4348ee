/*
 * Draws a shape made of a rectangle plus four adjustable points, joined by three line segments,
 * with a vertical line at the first point's x. The constructor chooses a whole-area transform from
 * element.arlj and passes it to the graphics object. Render works out the points and shifts the
 * rectangle so outlying points stay in view. It fills the rectangle and strokes the lines, then
 * calls LayoutContent. LayoutContent repeats the same point and offset steps so the text box lines
 * up with the drawn rectangle.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class OrientedShape : ShapeElement
{
	internal OrientedShape(RenderContext context, float x, float y, ShapeStyle3 style)
		: base(context, x, y, style)
	{
		// Each matrix maps (x, y) within the arnp() size (W, H). Case 3 gives (W-x, H-y), case 2
		// gives (x, H-y) and case 4 gives (W-x, y). Case 1 and any other value leave the graphics
		// unchanged.
		switch (element.arlj)
		{
		case 3:
		{
			System.Drawing.Drawing2D.Matrix rotation = new System.Drawing.Drawing2D.Matrix(-1f, 0f, 0f, -1f, element.arnp().Width, element.arnp().Height);
			graphics.__n6b86b273ff34fce19d6b804e(rotation);
			break;
		}
		case 2:
		{
			System.Drawing.Drawing2D.Matrix flipVertical = new System.Drawing.Drawing2D.Matrix(1f, 0f, 0f, -1f, 0f, element.arnp().Height);
			graphics.__n6b86b273ff34fce19d6b804e(flipVertical);
			break;
		}
		case 4:
		{
			System.Drawing.Drawing2D.Matrix flipHorizontal = new System.Drawing.Drawing2D.Matrix(-1f, 0f, 0f, 1f, element.arnp().Width, 0f);
			graphics.__n6b86b273ff34fce19d6b804e(flipHorizontal);
			break;
		}
		case 1:
		{
			break;
		}
		}
	}

	internal override void Render()
	{
		GraphicsPath path = new GraphicsPath();
		float left = element.armn();
		float top = element.armo();
		float width = element.armk();
		float height = element.arml();
		float x1;
		float y1;
		float x2;
		float y2;
		float x3;
		float y3;
		float x4;
		float y4;
		// With no adjust list, or one holding fewer than eight entries, the default points are
		// used. For width 120 and height 80 they are (-10,15), (-20,15), (-20,80) and (-10,~90.4),
		// so they extend past the left and bottom edges.
		if (element.arlw == null || element.arlw.mls.Count <= 7)
		{
			x1 = -0.08333f * width;
			y1 = 0.1875f * height;
			x2 = -0.16667f * width;
			y2 = 0.1875f * height;
			x3 = -0.16667f * width;
			y3 = 1f * height;
			x4 = -0.08333f * width;
			y4 = 1.12963f * height;
		}
		else
		{
			// Adjust values are in 1/100000 of the shape size, stored y-then-x per point; 18750
			// gives 0.1875 of height. A list is read at indexes 0 to 7 only when it holds at
			// least eight entries.
			x1 = Convert.ToSingle(element.arlw.mls[1]) / 100000f * width;
			y1 = Convert.ToSingle(element.arlw.mls[0]) / 100000f * height;
			x2 = Convert.ToSingle(element.arlw.mls[3]) / 100000f * width;
			y2 = Convert.ToSingle(element.arlw.mls[2]) / 100000f * height;
			x3 = Convert.ToSingle(element.arlw.mls[5]) / 100000f * width;
			y3 = Convert.ToSingle(element.arlw.mls[4]) / 100000f * height;
			x4 = Convert.ToSingle(element.arlw.mls[7]) / 100000f * width;
			y4 = Convert.ToSingle(element.arlw.mls[6]) / 100000f * height;
		}

		// Minimum and maximum over the four x values, then over the four y values, written as
		// nested conditionals.
		float minX = x3 > ((x1 > x2) ? x2 : x1) ? ((x1 > x2) ? x2 : x1) : x3;
		minX = x4 > minX ? minX : x4;
		float maxX = x3 < ((x1 < x2) ? x2 : x1) ? ((x1 < x2) ? x2 : x1) : x3;
		maxX = x4 < maxX ? maxX : x4;
		float minY = y3 > ((y1 > y2) ? y2 : y1) ? ((y1 > y2) ? y2 : y1) : y3;
		minY = y4 > minY ? minY : y4;
		float maxY = y3 < ((y1 < y2) ? y2 : y1) ? ((y1 < y2) ? y2 : y1) : y3;
		maxY = y4 < maxY ? maxY : y4;

		float offsetX = 0f;
		float overflowX = 0f;
		float offsetY = 0f;
		float overflowY = 0f;
		// offsetX shifts everything right by how far points extend left of zero. With the
		// defaults, minX -20 gives offsetX 20. Overflow past the right or bottom edge is only
		// recorded here.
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
		// Mirroring turns the pre-mirror right overflow into the new left overhang, so the offset
		// becomes overflowX. With the defaults, the mirrored x values become 130 and 140,
		// overflowX is 0, and nothing shifts.
		if (element.arno())
		{
			x1 = -x1 + width;
			x2 = -x2 + width;
			x3 = -x3 + width;
			x4 = -x4 + width;
			offsetX = overflowX;
		}
		if (element.arnn())
		{
			y1 = -y1 + height;
			y2 = -y2 + height;
			y3 = -y3 + height;
			y4 = -y4 + height;
			offsetY = overflowY;
		}

		// The rectangle keeps the element's size and moves by the offsets. It also acts as the
		// region passed to CreatePathBrush.
		RectangleF bounds = new RectangleF(left + offsetX, top + offsetY, width, height);
		GraphicsPath outline = new GraphicsPath();
		outline.AddRectangle(bounds);
		Brush brush = ShapeGeometry2.CreatePathBrush(element.arms(), outline);
		Pen pen = ShapeGeometry2.CreatePen(element.armt());
		// The fill is skipped when arms().aegf() is true, but the pen and the lines are still
		// drawn.
		if (!element.arms().aegf())
		{
			path.AddRectangle(bounds);
			graphics.__n5feceb66ffc86f38d952786c(brush, path);
		}

		// Three connected segments run through points 1, 2, 3 and 4. Every coordinate adds the
		// element origin and the same offsets used for the rectangle.
		graphics.__n6b86b273ff34fce19d6b804e(pen, left + x1 + offsetX, top + y1 + offsetY, left + x2 + offsetX, top + y2 + offsetY);
		graphics.__n6b86b273ff34fce19d6b804e(pen, left + x2 + offsetX, top + y2 + offsetY, left + x3 + offsetX, top + y3 + offsetY);
		graphics.__n6b86b273ff34fce19d6b804e(pen, left + x3 + offsetX, top + y3 + offsetY, left + x4 + offsetX, top + y4 + offsetY);
		// A vertical line at x1 spans the full rectangle height.
		graphics.__n6b86b273ff34fce19d6b804e(pen, left + x1 + offsetX, top + offsetY, left + x1 + offsetX, top + height + offsetY);
		// Text layout runs after the drawing, so the text is painted over the lines and the fill.
		LayoutContent();
	}

	internal override void LayoutContent()
	{
		float left = element.armn();
		float top = element.armo();
		float width = element.armk();
		float height = element.arml();
		float x1;
		float y1;
		float x2;
		float y2;
		float x3;
		float y3;
		float x4;
		float y4;
		// This must match Render's point and offset logic exactly, or the text box drifts away
		// from the drawn rectangle.
		if (element.arlw == null || element.arlw.mls.Count <= 7)
		{
			x1 = -0.08333f * width;
			y1 = 0.1875f * height;
			x2 = -0.16667f * width;
			y2 = 0.1875f * height;
			x3 = -0.16667f * width;
			y3 = 1f * height;
			x4 = -0.08333f * width;
			y4 = 1.12963f * height;
		}
		else
		{
			x1 = Convert.ToSingle(element.arlw.mls[1]) / 100000f * width;
			y1 = Convert.ToSingle(element.arlw.mls[0]) / 100000f * height;
			x2 = Convert.ToSingle(element.arlw.mls[3]) / 100000f * width;
			y2 = Convert.ToSingle(element.arlw.mls[2]) / 100000f * height;
			x3 = Convert.ToSingle(element.arlw.mls[5]) / 100000f * width;
			y3 = Convert.ToSingle(element.arlw.mls[4]) / 100000f * height;
			x4 = Convert.ToSingle(element.arlw.mls[7]) / 100000f * width;
			y4 = Convert.ToSingle(element.arlw.mls[6]) / 100000f * height;
		}

		float minX = x3 > ((x1 > x2) ? x2 : x1) ? ((x1 > x2) ? x2 : x1) : x3;
		minX = x4 > minX ? minX : x4;
		float maxX = x3 < ((x1 < x2) ? x2 : x1) ? ((x1 < x2) ? x2 : x1) : x3;
		maxX = x4 < maxX ? maxX : x4;
		float minY = y3 > ((y1 > y2) ? y2 : y1) ? ((y1 > y2) ? y2 : y1) : y3;
		minY = y4 > minY ? minY : y4;
		float maxY = y3 < ((y1 < y2) ? y2 : y1) ? ((y1 < y2) ? y2 : y1) : y3;
		maxY = y4 < maxY ? maxY : y4;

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
		if (element.arno())
		{
			x1 = -x1 + width;
			x2 = -x2 + width;
			x3 = -x3 + width;
			x4 = -x4 + width;
			offsetX = overflowX;
		}
		if (element.arnn())
		{
			y1 = -y1 + height;
			y2 = -y2 + height;
			y3 = -y3 + height;
			y4 = -y4 + height;
			offsetY = overflowY;
		}

		RectangleF textBounds = new RectangleF(left + offsetX, top + offsetY, width, height);
		// Unless armt().akxe() is true, each side shrinks by half of armt().akxk(). For example, a
		// value of 2 moves every edge inward by 1.
		if (!element.armt().akxe())
		{
			textBounds.Inflate(-(element.armt().akxk() / 2f), -(element.armt().akxk() / 2f));
		}

		float padding = ShapeGeometry2.GetFontPadding(element.armu());
		// Font padding moves the left edge for Left and Justify, or trims the right edge for Right
		// and Distributed. Other values get no padding.
		if (element.armw() == ShapeKind2.Left || element.armw() == ShapeKind2.Justify)
		{
			textBounds.X += padding;
		}
		else if (element.armw() == ShapeKind2.Right || element.armw() == ShapeKind2.Distributed)
		{
			textBounds.Width -= padding;
		}

		float shiftX = 0f;
		float shiftY = 0f;
		// An extra shift is taken only when arll exists and its armi() is 0. Otherwise both shifts
		// stay zero and the box is unchanged.
		if (element.arll != null && (int)element.arll.armi() == 0)
		{
			ShapeElement.ComputeOffset(element, out shiftX, out shiftY);
		}
		textBounds.X -= shiftX;
		textBounds.Y -= shiftY;
		ShapeGeometry2.DrawRotatedText(graphics, element, textBounds, element.arng(), element.arna(), element.armu(), element.armv(), element.armw(), element.army());
	}
}
