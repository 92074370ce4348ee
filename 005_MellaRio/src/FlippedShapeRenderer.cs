/*
 * Draws a callout: a box, a three-segment leader line through four points, and then the shape's
 * text. The constructor multiplies the canvas transform to mirror the drawing for flip modes 2, 3
 * and 4. Draw computes the four points and the offsets, fills the box, draws the leader and ends
 * by calling DrawOutline. DrawOutline repeats the same point and offset math to place the text
 * rectangle, so the two calculations must stay in step.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
internal class FlippedShapeRenderer : ShapeBase2
{
	internal FlippedShapeRenderer(RenderContext A_0, float A_1, float A_2, ShapeStyle A_3)
		: base(A_0, A_1, A_2, A_3)
	{
		// Each matrix negates one or both axes and translates by the bounds size, so mirrored
		// content lands back in the same box; for a width of 200, x' = -x + 200 maps 0 to 200 and
		// 200 to 0. Any other FlipMode leaves the transform unchanged.
		switch (ShapeState.FlipMode)
		{
		case 3:
		{
			Matrix matrix3 = new Matrix(-1f, 0f, 0f, -1f, ShapeState.GetBounds().Width, ShapeState.GetBounds().Height);
			GraphicsCanvas.MultiplyTransform(matrix3);
			break;
		}
		case 2:
			GraphicsCanvas.MultiplyTransform(new Matrix(1f, 0f, 0f, -1f, 0f, ShapeState.GetBounds().Height));
			break;
		case 4:
			GraphicsCanvas.MultiplyTransform(new Matrix(-1f, 0f, 0f, 1f, ShapeState.GetBounds().Width, 0f));
			break;
		}
	}

	internal override void Draw()
	{
		GraphicsPath fillPath = new GraphicsPath();
		float left = ShapeState.GetLeft();
		float top = ShapeState.GetTop();
		float width = ShapeState.GetWidth();
		float height = ShapeState.GetHeight();
		float x1 = 0f;
		float y1 = 0f;
		float x2 = 0f;
		float y2 = 0f;
		float x3 = 0f;
		float y3 = 0f;
		float x4 = 0f;
		float y4 = 0f;
		// The eight adjustment values are read as (y, x) pairs on a scale where 100000 means the
		// full size: values 0 and 1 give point 1, values 2 and 3 give point 2, and so on. A value
		// of 50000 at index 1 yields x1 = 0.5 * width. With fewer than eight values, the defaults
		// below apply.
		if (ShapeState.Adjustments != null && ShapeState.Adjustments.Values.Count > 7)
		{
			x1 = Convert.ToSingle(ShapeState.Adjustments.Values[1]) / 100000f * ShapeState.GetWidth();
			y1 = Convert.ToSingle(ShapeState.Adjustments.Values[0]) / 100000f * ShapeState.GetHeight();
			x2 = Convert.ToSingle(ShapeState.Adjustments.Values[3]) / 100000f * ShapeState.GetWidth();
			y2 = Convert.ToSingle(ShapeState.Adjustments.Values[2]) / 100000f * ShapeState.GetHeight();
			x3 = Convert.ToSingle(ShapeState.Adjustments.Values[5]) / 100000f * ShapeState.GetWidth();
			y3 = Convert.ToSingle(ShapeState.Adjustments.Values[4]) / 100000f * ShapeState.GetHeight();
			x4 = Convert.ToSingle(ShapeState.Adjustments.Values[7]) / 100000f * ShapeState.GetWidth();
			y4 = Convert.ToSingle(ShapeState.Adjustments.Values[6]) / 100000f * ShapeState.GetHeight();
		}
		else
		{
			// With the defaults on a 100 by 100 shape, x runs from -8.333 to -16.667, left of the
			// box, and y4 is about 112.96, below its bottom edge.
			x1 = -0.08333f * ShapeState.GetWidth();
			y1 = 0.1875f * ShapeState.GetHeight();
			x2 = -0.16667f * ShapeState.GetWidth();
			y2 = 0.1875f * ShapeState.GetHeight();
			x3 = -0.16667f * ShapeState.GetWidth();
			y3 = 1f * ShapeState.GetHeight();
			x4 = -0.08333f * ShapeState.GetWidth();
			y4 = 1.12963f * ShapeState.GetHeight();
		}
		// This is the bounding box of the four leader points, used to find how far the leader
		// sticks out past the shape's own box.
		float minX = (x1 > x2) ? x2 : x1;
		minX = (x3 > minX) ? minX : x3;
		minX = (x4 > minX) ? minX : x4;
		float maxX = (x1 < x2) ? x2 : x1;
		maxX = (x3 < maxX) ? maxX : x3;
		maxX = (x4 < maxX) ? maxX : x4;
		float minY = (y1 > y2) ? y2 : y1;
		minY = (y3 > minY) ? minY : y3;
		minY = (y4 > minY) ? minY : y4;
		float maxY = (y1 < y2) ? y2 : y1;
		maxY = (y3 < maxY) ? maxY : y3;
		maxY = (y4 < maxY) ? maxY : y4;
		float offsetX = 0f;
		float overflowRight = 0f;
		float offsetY = 0f;
		float overflowBottom = 0f;
		// When the leader reaches left of the box, everything shifts right so that the leftmost
		// point lands on left; the defaults give minX = -16.667 and so offsetX = 16.667. The
		// overflow past the right and bottom edges is used only under flips.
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
		// Mirroring about width turns the right overflow into a left one, so the shift becomes
		// overflowRight; in a 100-wide box, x = 120 maps to -20 and is pulled back by 20. This
		// relies on min and max being taken before mirroring.
		if (ShapeState.IsFlippedHorizontally())
		{
			x1 = -x1 + width;
			x2 = -x2 + width;
			x3 = -x3 + width;
			x4 = -x4 + width;
			offsetX = overflowRight;
		}
		// y is mirrored only under the vertical flip.
		if (ShapeState.IsFlippedVertically())
		{
			y1 = -y1 + height;
			y2 = -y2 + height;
			y3 = -y3 + height;
			y4 = -y4 + height;
			offsetY = overflowBottom;
		}
		// The box and the leader endpoints get the same offsets, which keeps the leader attached
		// to the box.
		RectangleF rectangleF = new RectangleF(left + offsetX, top + offsetY, width, height);
		GraphicsPath boundsPath = new GraphicsPath();
		boundsPath.AddRectangle(rectangleF);
		Brush brush = DrawingHelper.CreateBrush(ShapeState.GetFill(), boundsPath);
		Pen pen = DrawingHelper.CreatePen(ShapeState.GetLine());
		// The box is filled only when the fill is non-empty; the leader is drawn either way.
		if (!ShapeState.GetFill().IsEmpty())
		{
			fillPath.AddRectangle(rectangleF);
			GraphicsCanvas.FillPath(brush, fillPath);
		}
		GraphicsCanvas.DrawLine(pen, left + x1 + offsetX, top + y1 + offsetY, left + x2 + offsetX, top + y2 + offsetY);
		GraphicsCanvas.DrawLine(pen, left + x2 + offsetX, top + y2 + offsetY, left + x3 + offsetX, top + y3 + offsetY);
		GraphicsCanvas.DrawLine(pen, left + x3 + offsetX, top + y3 + offsetY, left + x4 + offsetX, top + y4 + offsetY);
		// The text is drawn last, on top of the fill and the lines.
		DrawOutline();
	}

	/// <summary>
	/// This method leaves the points unmirrored, because only the offsets are needed here to place
	/// the text over the shifted box.
	/// </summary>
	internal override void DrawOutline()
	{
		float x1 = 0f;
		float y1 = 0f;
		float x2 = 0f;
		float y2 = 0f;
		float x3 = 0f;
		float y3 = 0f;
		float x4 = 0f;
		float y4 = 0f;
		if (ShapeState.Adjustments != null && ShapeState.Adjustments.Values.Count > 7)
		{
			x1 = Convert.ToSingle(ShapeState.Adjustments.Values[1]) / 100000f * ShapeState.GetWidth();
			y1 = Convert.ToSingle(ShapeState.Adjustments.Values[0]) / 100000f * ShapeState.GetHeight();
			x2 = Convert.ToSingle(ShapeState.Adjustments.Values[3]) / 100000f * ShapeState.GetWidth();
			y2 = Convert.ToSingle(ShapeState.Adjustments.Values[2]) / 100000f * ShapeState.GetHeight();
			x3 = Convert.ToSingle(ShapeState.Adjustments.Values[5]) / 100000f * ShapeState.GetWidth();
			y3 = Convert.ToSingle(ShapeState.Adjustments.Values[4]) / 100000f * ShapeState.GetHeight();
			x4 = Convert.ToSingle(ShapeState.Adjustments.Values[7]) / 100000f * ShapeState.GetWidth();
			y4 = Convert.ToSingle(ShapeState.Adjustments.Values[6]) / 100000f * ShapeState.GetHeight();
		}
		else
		{
			x1 = -0.08333f * ShapeState.GetWidth();
			y1 = 0.1875f * ShapeState.GetHeight();
			x2 = -0.16667f * ShapeState.GetWidth();
			y2 = 0.1875f * ShapeState.GetHeight();
			x3 = -0.16667f * ShapeState.GetWidth();
			y3 = 1f * ShapeState.GetHeight();
			x4 = -0.08333f * ShapeState.GetWidth();
			y4 = 1.12963f * ShapeState.GetHeight();
		}
		float left = ShapeState.GetLeft();
		float top = ShapeState.GetTop();
		float width = ShapeState.GetWidth();
		float height = ShapeState.GetHeight();
		float minX = (x1 > x2) ? x2 : x1;
		minX = (x3 > minX) ? minX : x3;
		minX = (x4 > minX) ? minX : x4;
		float maxX = (x1 < x2) ? x2 : x1;
		maxX = (x3 < maxX) ? maxX : x3;
		maxX = (x4 < maxX) ? maxX : x4;
		float minY = (y1 > y2) ? y2 : y1;
		minY = (y3 > minY) ? minY : y3;
		minY = (y4 > minY) ? minY : y4;
		float maxY = (y1 < y2) ? y2 : y1;
		maxY = (y3 < maxY) ? maxY : y3;
		maxY = (y4 < maxY) ? maxY : y4;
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
		if (ShapeState.IsFlippedHorizontally())
		{
			offsetX = overflowRight;
		}
		if (ShapeState.IsFlippedVertically())
		{
			offsetY = overflowBottom;
		}
		RectangleF rectf = new RectangleF(left + offsetX, top + offsetY, width, height);
		if (!ShapeState.GetLine().IsNone())
		{
			// Insetting by half the line width keeps the text inside the stroke; a 4-unit line
			// shrinks each dimension by 4.
			rectf.Inflate(-(ShapeState.GetLine().GetWidth() / 2f), -(ShapeState.GetLine().GetWidth() / 2f));
		}
		float emSize = DrawingHelper.GetFontSize(ShapeState.GetFont());
		// Left accent kinds move the text start right by one font size, and right accent kinds
		// shorten the width by the same amount.
		if (ShapeState.GetShapeKind() == ShapeKind.LeftAccentCallout || ShapeState.GetShapeKind() == ShapeKind.LeftAccentBorderCallout)
		{
			rectf.X += emSize;
		}
		else if (ShapeState.GetShapeKind() == ShapeKind.RightAccentCallout || ShapeState.GetShapeKind() == ShapeKind.RightAccentBorderCallout)
		{
			rectf.Width -= emSize;
		}
		DrawingHelper.DrawText(GraphicsCanvas, ShapeState, rectf, ShapeState.GetText(), ShapeState.GetTextFrame(), ShapeState.GetFont(), ShapeState.GetTextColor(), ShapeState.GetShapeKind(), ShapeState.GetTextDirection());
	}
}
