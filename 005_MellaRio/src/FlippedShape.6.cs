/*
 * Draws a box with a leader of three joined segments plus a vertical line, and the box's text,
 * where the leader's four points may lie outside the box. The points come from eight adjustment
 * values as fractions of the transform's width and height, or from fixed defaults that put the
 * leader left of and below the box. CreateOutline and DrawText each shift the box by how far the
 * points overflow, so the outline rectangle and the text rectangle stay in the same place; a
 * change to one computation needs the same change in the other. The constructor first mirrors the
 * canvas for FlipMode 2, 3 and 4.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class FlippedShape : ShapeBase2
{
	/// <summary>
	/// Matrix takes m11, m12, m21, m22, dx, dy. Mode 2 maps (px, py) to (px, height - py), a
	/// top-to-bottom mirror within the bounds' height. Mode 3 negates both axes and translates by
	/// width and height, a half turn. Mode 4 maps px to width - px. Mode 1 and any other value
	/// leave the canvas unchanged.
	/// </summary>
	internal FlippedShape(RenderContext2 context, float left, float top, ShapeStyle style) : base(context, left, top, style)
	{
		switch (transform.FlipMode)
		{
		case 2:
		{
			GraphicsHelper helper = base.canvas;
			float scaleX = 1f;
			float shearY = 0f;
			float shearX = 0f;
			float scaleY = -1f;
			float offsetX = 0f;
			RectangleF rectangleF = transform.GetBounds();
			helper.ApplyTransform(new Matrix(scaleX, shearY, shearX, scaleY, offsetX, rectangleF.Height));
			break;
		}
		case 3:
			base.canvas.ApplyTransform(new Matrix(-1f, 0f, 0f, -1f, transform.GetBounds().Width, transform.GetBounds().Height));
			break;
		case 4:
			base.canvas.ApplyTransform(new Matrix(-1f, 0f, 0f, 1f, transform.GetBounds().Width, 0f));
			break;
		}
	}

	internal override GraphicsPath CreateOutline(RectangleF bounds)
	{
		GraphicsPath path = new GraphicsPath();
		float x = bounds.X;
		float y = bounds.Y;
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
		// Adjustment values are read as fractions scaled by 100000, so 50000 means half the width
		// or height. Fewer than eight values take the defaults.
		if (transform.Adjustments != null && transform.Adjustments.Values.Count > 7)
		{
			// Values come in (y, x) pairs: even indexes give y and odd give x, so values 0 and 1
			// form the first point. Sizes come from the transform, not from bounds.
			x1 = Convert.ToSingle(transform.Adjustments.Values[1]) / 100000f * transform.GetWidth();
			y1 = Convert.ToSingle(transform.Adjustments.Values[0]) / 100000f * transform.GetHeight();
			x2 = Convert.ToSingle(transform.Adjustments.Values[3]) / 100000f * transform.GetWidth();
			y2 = Convert.ToSingle(transform.Adjustments.Values[2]) / 100000f * transform.GetHeight();
			x3 = Convert.ToSingle(transform.Adjustments.Values[5]) / 100000f * transform.GetWidth();
			y3 = Convert.ToSingle(transform.Adjustments.Values[4]) / 100000f * transform.GetHeight();
			x4 = Convert.ToSingle(transform.Adjustments.Values[7]) / 100000f * transform.GetWidth();
			y4 = Convert.ToSingle(transform.Adjustments.Values[6]) / 100000f * transform.GetHeight();
		}
		else
		{
			// With width 120 and height 80 these give x1 -10, y1 15, x2 -20, y2 15, x3 -20, y3 80,
			// x4 about -10.7 and y4 about 90.4.
			x1 = -0.08333f * transform.GetWidth();
			y1 = 0.1875f * transform.GetHeight();
			x2 = -0.16667f * transform.GetWidth();
			y2 = 0.1875f * transform.GetHeight();
			x3 = -0.16667f * transform.GetWidth();
			y3 = 1f * transform.GetHeight();
			x4 = -0.08918f * transform.GetWidth();
			y4 = 1.12963f * transform.GetHeight();
		}
		float minX = Math.Min(x4, Math.Min(x3, Math.Min(x1, x2)));
		float maxX = Math.Max(x4, Math.Max(x3, Math.Max(x1, x2)));
		float minY = Math.Min(y4, Math.Min(y3, Math.Min(y1, y2)));
		float maxY = Math.Max(y4, Math.Max(y3, Math.Max(y1, y2)));
		float offsetX = 0f;
		float overflowRight = 0f;
		float offsetY = 0f;
		float overflowBottom = 0f;
		// A point left of or above the box moves the whole drawing right or down by that much.
		// With the defaults, minX -20 gives offsetX 20, maxY 90.4 gives overflowBottom about 10.4,
		// and offsetY stays 0.
		if (minX < 0f)
		{
			offsetX = -minX;
		}
		if (maxX > width)
		{
			overflowRight = maxX - width;
		}
		if (maxY > height)
		{
			overflowBottom = maxY - height;
		}
		if (minY < 0f)
		{
			offsetY = -minY;
		}
		// Mirroring turns each x into width minus x, so a point that overflowed the right edge now
		// overflows the left by the same amount; that is why overflowRight replaces the left
		// offset. With the defaults x1 becomes 130 and offsetX becomes 0, because maxX -10 never
		// passed the width.
		if (transform.IsFlippedHorizontally())
		{
			x1 = width - x1;
			x2 = width - x2;
			x3 = width - x3;
			x4 = width - x4;
			offsetX = overflowRight;
		}
		// The vertical flip treats y the same way, using overflowBottom.
		if (transform.IsFlippedVertically())
		{
			y1 = height - y1;
			y2 = height - y2;
			y3 = height - y3;
			y4 = height - y4;
			offsetY = overflowBottom;
		}
		// The box keeps its size and only moves by the offsets, and every leader point below gets
		// the same offsets.
		RectangleF rect = new RectangleF(x + offsetX, y + offsetY, width, height);
		path.AddRectangle(rect);
		// These lines trace point 1 to 2 to 3 to 4. StartFigure before each later line makes every
		// segment an open figure of its own.
		path.AddLine(x + x1 + offsetX, y + y1 + offsetY, x + x2 + offsetX, y + y2 + offsetY);
		path.StartFigure();
		path.AddLine(x + x2 + offsetX, y + y2 + offsetY, x + x3 + offsetX, y + y3 + offsetY);
		path.StartFigure();
		path.AddLine(x + x3 + offsetX, y + y3 + offsetY, x + x4 + offsetX, y + y4 + offsetY);
		path.StartFigure();
		// The last line is vertical at x1 and spans the box's full height after offsets.
		path.AddLine(x + x1 + offsetX, y + offsetY, x + x1 + offsetX, y + height + offsetY);
		return path;
	}

	/// <summary>
	/// Places the text in the same shifted box as CreateOutline. Here a flip changes only the
	/// offsets, because the leader points are not drawn.
	/// </summary>
	internal override void DrawText()
	{
		float left = transform.GetLeft();
		float top = transform.GetTop();
		float width = transform.GetWidth();
		float height = transform.GetHeight();
		float x1 = 0f;
		float y1 = 0f;
		float x2 = 0f;
		float y2 = 0f;
		float x3 = 0f;
		float y3 = 0f;
		float x4 = 0f;
		float y4 = 0f;
		// As in CreateOutline, fewer than eight adjustment values take the defaults.
		if (transform.Adjustments != null && transform.Adjustments.Values.Count > 7)
		{
			x1 = Convert.ToSingle(transform.Adjustments.Values[1]) / 100000f * transform.GetWidth();
			y1 = Convert.ToSingle(transform.Adjustments.Values[0]) / 100000f * transform.GetHeight();
			x2 = Convert.ToSingle(transform.Adjustments.Values[3]) / 100000f * transform.GetWidth();
			y2 = Convert.ToSingle(transform.Adjustments.Values[2]) / 100000f * transform.GetHeight();
			x3 = Convert.ToSingle(transform.Adjustments.Values[5]) / 100000f * transform.GetWidth();
			y3 = Convert.ToSingle(transform.Adjustments.Values[4]) / 100000f * transform.GetHeight();
			x4 = Convert.ToSingle(transform.Adjustments.Values[7]) / 100000f * transform.GetWidth();
			y4 = Convert.ToSingle(transform.Adjustments.Values[6]) / 100000f * transform.GetHeight();
		}
		else
		{
			x1 = -0.08333f * transform.GetWidth();
			y1 = 0.1875f * transform.GetHeight();
			x2 = -0.16667f * transform.GetWidth();
			y2 = 0.1875f * transform.GetHeight();
			x3 = -0.16667f * transform.GetWidth();
			y3 = 1f * transform.GetHeight();
			x4 = -0.08918f * transform.GetWidth();
			y4 = 1.12963f * transform.GetHeight();
		}
		float minX = Math.Min(x4, Math.Min(x3, Math.Min(x1, x2)));
		float maxX = Math.Max(x4, Math.Max(x3, Math.Max(x1, x2)));
		float minY = Math.Min(y4, Math.Min(y3, Math.Min(y1, y2)));
		float maxY = Math.Max(y4, Math.Max(y3, Math.Max(y1, y2)));
		float offsetX = 0f;
		float overflowRight = 0f;
		float offsetY = 0f;
		float overflowBottom = 0f;
		if (minX < 0f)
		{
			offsetX = -minX;
		}
		if (maxX > width)
		{
			overflowRight = maxX - width;
		}
		if (maxY > height)
		{
			overflowBottom = maxY - height;
		}
		if (minY < 0f)
		{
			offsetY = -minY;
		}
		if (transform.IsFlippedHorizontally())
		{
			offsetX = overflowRight;
		}
		if (transform.IsFlippedVertically())
		{
			offsetY = overflowBottom;
		}
		RectangleF rectangleF = new RectangleF(left + offsetX, top + offsetY, width, height);
		// With a visible line the box shrinks by half the line weight on every side, so a weight
		// of 4 takes 2 from each edge and the text stays inside the stroke.
		if (!transform.GetLineFormat().IsNone())
		{
			rectangleF.Inflate(-(transform.GetLineFormat().GetWeight() / 2f), -(transform.GetLineFormat().GetWeight() / 2f));
		}
		// For the two vertical directions the box moves right by the inset. For horizontal and
		// stacked text it narrows by the inset instead. Any other direction leaves the box as it
		// is.
		float inset = BrushFactory3.GetInset(transform.GetTextFormat());
		if (transform.GetTextDirection() == TokenKind7.Vertical || transform.GetTextDirection() == TokenKind7.Vertical270)
		{
			rectangleF.X += inset;
		}
		else if (transform.GetTextDirection() == TokenKind7.Horizontal || transform.GetTextDirection() == TokenKind7.Stacked)
		{
			rectangleF.Width -= inset;
		}
		BrushFactory3.DrawText(base.canvas, transform, rectangleF, transform.GetText(), transform.GetFont(), transform.GetTextFormat(), transform.GetAlignment(), transform.GetTextDirection(), transform.GetTextColor());
	}
}
