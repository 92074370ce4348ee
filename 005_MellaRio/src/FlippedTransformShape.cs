/*
 * Paints a box, a three-segment leader line through four points taken from adjustment values, and
 * then the box's text. The constructor first mirrors the shared Graphics transform for
 * orientations 2, 3 and 4, so everything Render and DrawContent draw later comes out mirrored.
 * Both methods repeat one offset calculation that pushes the box right or down when the leader
 * reaches past its left or top edge, which keeps the text on the filled box. Render ends by
 * calling DrawContent.
 */
using System;
using System.Linq;
using System.Drawing;
using System.Drawing.Drawing2D;

class FlippedTransformShape : ShapePainter2
{
	internal FlippedTransformShape(RenderContext2 context, float x, float y, ShapeStyle5 style) : base(context, x, y, style)
	{
		// Against the bounds size W by H, case 3 maps (x,y) to (W-x, H-y), case 2 to (x, H-y) and
		// case 4 to (W-x, y); orientation 1 and any other value leave the transform unchanged.
		switch (Style.Orientation)
		{
		case 3:
			Graphics.MultiplyTransform(new Matrix(-1f, 0f, 0f, -1f, Style.GetBounds().Width, Style.GetBounds().Height));
			break;
		case 2:
			Graphics.MultiplyTransform(new Matrix(1f, 0f, 0f, -1f, 0f, Style.GetBounds().Height));
			break;
		case 4:
			Graphics.MultiplyTransform(new Matrix(-1f, 0f, 0f, 1f, Style.GetBounds().Width, 0f));
			break;
		default:
			return;
		}
	}

	internal override void Render()
	{
		GraphicsPath graphicsPath = new GraphicsPath();
		float num = Style.GetLeft();
		float num2 = Style.GetTop();
		float num3 = Style.GetWidth();
		float num4 = Style.GetHeight();
		// num5/num6, num7/num8, num9/num10 and num11/num12 are the x/y pairs of the leader's four
		// points, measured from the box's top-left.
		float num5 = 0f;
		float num6 = 0f;
		float num7 = 0f;
		float num8 = 0f;
		float num9 = 0f;
		float num10 = 0f;
		float num11 = 0f;
		float num12 = 0f;
		// Indices 0 through 7 are read, so fewer than eight adjustment values take the defaults.
		if (Style.Adjustments != null && Style.Adjustments.Values.Count > 7)
		{
			// Adjustments are in 1/100000 of the size: odd indices give x as a share of width and
			// even indices give y as a share of height, so 50000 at index 1 puts the first point
			// halfway across.
			num5 = Convert.ToSingle(Style.Adjustments.Values[1]) / 100000f * Style.GetWidth();
			num6 = Convert.ToSingle(Style.Adjustments.Values[0]) / 100000f * Style.GetHeight();
			num7 = Convert.ToSingle(Style.Adjustments.Values[3]) / 100000f * Style.GetWidth();
			num8 = Convert.ToSingle(Style.Adjustments.Values[2]) / 100000f * Style.GetHeight();
			num9 = Convert.ToSingle(Style.Adjustments.Values[5]) / 100000f * Style.GetWidth();
			num10 = Convert.ToSingle(Style.Adjustments.Values[4]) / 100000f * Style.GetHeight();
			num11 = Convert.ToSingle(Style.Adjustments.Values[7]) / 100000f * Style.GetWidth();
			num12 = Convert.ToSingle(Style.Adjustments.Values[6]) / 100000f * Style.GetHeight();
		}
		else
		{
			// For width 100 and height 60 these defaults give x values -8.33, -16.67, -16.67,
			// -8.33 and y values 11.25, 11.25, 60, 67.78, so every point lies left of the box.
			num5 = -0.08333f * Style.GetWidth();
			num6 = 0.1875f * Style.GetHeight();
			num7 = -0.16667f * Style.GetWidth();
			num8 = 0.1875f * Style.GetHeight();
			num9 = -0.16667f * Style.GetWidth();
			num10 = 1f * Style.GetHeight();
			num11 = -0.08333f * Style.GetWidth();
			num12 = 1.12963f * Style.GetHeight();
		}
		float minX = Math.Min(Math.Min(Math.Min(num5, num7), num9), num11);
		float maxX = Math.Max(Math.Max(Math.Max(num5, num7), num9), num11);
		float minY = Math.Min(Math.Min(Math.Min(num6, num8), num10), num12);
		float maxY = Math.Max(Math.Max(Math.Max(num6, num8), num10), num12);
		// With those defaults offsetLeft is 16.67, moving the box right so the leftmost point sits
		// on the original left edge; overflowRight is 0 and overflowBottom is 7.78.
		float offsetLeft = (minX < 0f) ? (-minX) : 0f;
		float overflowRight = (maxX > num3) ? (maxX - num3) : 0f;
		float overflowBottom = (maxY > num4) ? (maxY - num4) : 0f;
		float offsetTop = (minY < 0f) ? (-minY) : 0f;
		// Extents were taken before mirroring, so a horizontal flip maps each x to width minus x
		// and shifts by the right overflow instead; with the defaults x becomes 108.33 to 116.67
		// and offsetLeft becomes 0.
		if (Style.IsFlippedHorizontally())
		{
			num5 = -num5 + num3;
			num7 = -num7 + num3;
			num9 = -num9 + num3;
			num11 = -num11 + num3;
			offsetLeft = overflowRight;
		}
		// With the defaults, y becomes 48.75, 48.75, 0 and -7.78, and the box moves down by 7.78
		// so the top point sits on the original top edge.
		if (Style.IsFlippedVertically())
		{
			num6 = -num6 + num4;
			num8 = -num8 + num4;
			num10 = -num10 + num4;
			num12 = -num12 + num4;
			offsetTop = overflowBottom;
		}
		RectangleF rectangleF = new RectangleF(num + offsetLeft, num2 + offsetTop, num3, num4);
		GraphicsPath graphicsPath2 = new GraphicsPath();
		graphicsPath2.AddRectangle(rectangleF);
		Brush brush = LabelLayout3.CreatePathBrush(Style.GetFill(), graphicsPath2);
		Pen pen = LabelLayout3.CreatePen(Style.GetLine());
		if (!Style.GetFill().IsNone())
		{
			graphicsPath.AddRectangle(rectangleF);
			Graphics.FillPath(brush, graphicsPath);
		}
		// The three segments join the points in order and are drawn after the fill, whether or not
		// a fill was painted.
		Graphics.DrawLine(pen, num + num5 + offsetLeft, num2 + num6 + offsetTop, num + num7 + offsetLeft, num2 + num8 + offsetTop);
		Graphics.DrawLine(pen, num + num7 + offsetLeft, num2 + num8 + offsetTop, num + num9 + offsetLeft, num2 + num10 + offsetTop);
		Graphics.DrawLine(pen, num + num9 + offsetLeft, num2 + num10 + offsetTop, num + num11 + offsetLeft, num2 + num12 + offsetTop);
		DrawContent();
	}

	internal override void DrawContent()
	{
		float num = Style.GetLeft();
		float num2 = Style.GetTop();
		float num3 = Style.GetWidth();
		float num4 = Style.GetHeight();
		float num5;
		float num6;
		float num7;
		float num8;
		float num9;
		float num10;
		float num11;
		float num12;
		// Repeats Render's point and extent math so the text rectangle gets the same offset; the
		// points are not mirrored here because only the offsets are used.
		if (Style.Adjustments != null && Style.Adjustments.Values.Count > 7)
		{
			num5 = Convert.ToSingle(Style.Adjustments.Values[1]) / 100000f * Style.GetWidth();
			num6 = Convert.ToSingle(Style.Adjustments.Values[0]) / 100000f * Style.GetHeight();
			num7 = Convert.ToSingle(Style.Adjustments.Values[3]) / 100000f * Style.GetWidth();
			num8 = Convert.ToSingle(Style.Adjustments.Values[2]) / 100000f * Style.GetHeight();
			num9 = Convert.ToSingle(Style.Adjustments.Values[5]) / 100000f * Style.GetWidth();
			num10 = Convert.ToSingle(Style.Adjustments.Values[4]) / 100000f * Style.GetHeight();
			num11 = Convert.ToSingle(Style.Adjustments.Values[7]) / 100000f * Style.GetWidth();
			num12 = Convert.ToSingle(Style.Adjustments.Values[6]) / 100000f * Style.GetHeight();
		}
		else
		{
			num5 = -0.08333f * Style.GetWidth();
			num6 = 0.1875f * Style.GetHeight();
			num7 = -0.16667f * Style.GetWidth();
			num8 = 0.1875f * Style.GetHeight();
			num9 = -0.16667f * Style.GetWidth();
			num10 = 1f * Style.GetHeight();
			num11 = -0.08333f * Style.GetWidth();
			num12 = 1.12963f * Style.GetHeight();
		}
		float minX = Math.Min(Math.Min(Math.Min(num5, num7), num9), num11);
		float maxX = Math.Max(Math.Max(Math.Max(num5, num7), num9), num11);
		float minY = Math.Min(Math.Min(Math.Min(num6, num8), num10), num12);
		float maxY = Math.Max(Math.Max(Math.Max(num6, num8), num10), num12);
		float offsetLeft = (minX < 0f) ? (-minX) : 0f;
		float overflowRight = (maxX > num3) ? (maxX - num3) : 0f;
		float overflowBottom = (maxY > num4) ? (maxY - num4) : 0f;
		float offsetTop = (minY < 0f) ? (-minY) : 0f;
		if (Style.IsFlippedHorizontally())
		{
			offsetLeft = overflowRight;
		}
		if (Style.IsFlippedVertically())
		{
			offsetTop = overflowBottom;
		}
		RectangleF rect = new RectangleF(num + offsetLeft, num2 + offsetTop, num3, num4);
		if (!Style.GetLine().IsNone())
		{
			// Trims half the line weight from every side, so a weight of 2 pulls each edge in by 1
			// and keeps the text inside the stroke.
			rect.Inflate(-(Style.GetLine().GetWeight() / 2f), -(Style.GetLine().GetWeight() / 2f));
		}
		float lineSpacing = LabelLayout3.LineSpacing(Style.GetFont());
		// const_7 and const_9 move the rectangle right by one line spacing at full width, while
		// const_0 and const_8 take that amount off its right side.
		if (Style.GetAlignment() == ShapeKind2.const_7 || Style.GetAlignment() == ShapeKind2.const_9)
		{
			rect.X += lineSpacing;
		}
		else if (Style.GetAlignment() == ShapeKind2.const_0 || Style.GetAlignment() == ShapeKind2.const_8)
		{
			rect.Width -= lineSpacing;
		}
		float offsetX = 0f;
		float offsetY = 0f;
		// The offset from ComputeOffset is used only when TextOptions exists and its mode is 0; it
		// is subtracted from the rectangle's position.
		if (Style.TextOptions != null && Style.TextOptions.GetMode() == 0)
		{
			ShapePainter2.ComputeOffset(Style, out offsetX, out offsetY);
		}
		rect.X -= offsetX;
		rect.Y -= offsetY;
		LabelLayout3.DrawRotatedText(Graphics, Style, rect, Style.GetText(), Style.GetTextFormat(), Style.GetFont(), Style.GetFontColor(), Style.GetAlignment(), Style.GetAnchor());
	}
}
