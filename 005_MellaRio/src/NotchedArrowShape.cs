/*
 * Builds a vertical arrow that stands on a full-width box, as one eleven-point polygon. GetPath
 * reads four adjustment values or falls back to defaults for all four. It derives the insets for
 * the shaft and head, then points the arrow down for orientations 2 and 3 or up for 1 and 4.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class NotchedArrowShape : ShapeBase
{
	internal NotchedArrowShape(IGraphicsCanvas canvas, float x, float y, DrawingShape shape)
		: base(canvas, x, y, shape)
	{
	}

	/// <summary>
	/// The bounds argument is not read; the size comes from shape.Frame() and the position from
	/// offsetX and offsetY.
	/// </summary>
	internal override GraphicsPath GetPath(RectangleF bounds)
	{
		float x = offsetX;
		float y = offsetY;
		float width = shape.Frame().Width;
		float height = shape.Frame().Height;
		float shaftWidth = 0f;
		float headWidth = 0f;
		float headLength = 0f;
		float boxHeight = 0f;
		float shaftInset = 0f;
		float headInset = 0f;
		float boxEdge = 0f;
		float headBase = 0f;
		float minSide = Math.Min(width, height);
		if (shape.hyperlink != null)
		{
			// Reads four values once the count exceeds 3; fewer use the defaults.
			if (shape.hyperlink.values.Count > 3)
			{
				// Shaft width, head width and head length scale with the shorter side, while box
				// height scales with the full height.
				shaftWidth = minSide * (Convert.ToSingle(shape.hyperlink.values[0]) / adjustScale);
				headWidth = minSide * Convert.ToSingle(shape.hyperlink.values[1]) / adjustScale;
				headLength = minSide * Convert.ToSingle(shape.hyperlink.values[2]) / adjustScale;
				boxHeight = height * Convert.ToSingle(shape.hyperlink.values[3]) / adjustScale;
			}
			else
			{
				shaftWidth = minSide * 0.25f;
				headWidth = minSide * 0.25f;
				headLength = minSide * 0.25f;
				boxHeight = height * 0.66019f;
			}
		}
		else
		{
			shaftWidth = minSide * 0.25f;
			headWidth = minSide * 0.25f;
			headLength = minSide * 0.25f;
			boxHeight = height * 0.66019f;
		}
		// Example with width 100, height 200 and defaults: minSide is 100, giving shaft 25, head
		// half-width 25, head length 25 and a box 132.038 tall. The insets place the shaft at x
		// 37.5 to 62.5 and the head at x 25 to 75, and a downward head begins at y 175.
		boxEdge = boxHeight;
		headBase = height - headLength;
		headInset = width / 2f - headWidth;
		shaftInset = width / 2f - shaftWidth / 2f;
		PointF[] points = new PointF[11];
		GraphicsPath path = new GraphicsPath();
		// Any orientation outside 1 to 4 leaves all eleven points at (0, 0).
		switch (shape.orientation)
		{
		case 2:
		case 3:
			points[0] = new PointF(x, y);
			points[1] = new PointF(x, y + boxEdge);
			points[2] = new PointF(x + shaftInset, y + boxEdge);
			points[3] = new PointF(x + shaftInset, y + headBase);
			points[4] = new PointF(x + headInset, y + headBase);
			points[5] = new PointF(x + width / 2f, y + height);
			points[6] = new PointF(x + width - headInset, y + headBase);
			points[7] = new PointF(x + width - shaftInset, y + headBase);
			points[8] = new PointF(x + width - shaftInset, y + boxEdge);
			points[9] = new PointF(x + width, y + boxEdge);
			points[10] = new PointF(x + width, y);
			break;
		case 1:
		case 4:
			points[0] = new PointF(x, y + height - boxEdge);
			points[1] = new PointF(x + shaftInset, y + height - boxEdge);
			points[2] = new PointF(x + shaftInset, y + headLength);
			points[3] = new PointF(x + headInset, y + headLength);
			points[4] = new PointF(x + width / 2f, y);
			points[5] = new PointF(x + width - headInset, y + headLength);
			points[6] = new PointF(x + width - shaftInset, y + headLength);
			points[7] = new PointF(x + width - shaftInset, y + height - boxEdge);
			points[8] = new PointF(x + width, y + height - boxEdge);
			points[9] = new PointF(x + width, y + height);
			points[10] = new PointF(x, y + height);
			break;
		}
		// AddPolygon adds a closed figure, so no CloseFigure call follows.
		path.AddPolygon(points);
		return path;
	}
}
