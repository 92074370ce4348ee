/*
 * Builds a bent arrow's outline as one nine-point polygon inside the given rectangle. The shaft
 * width, the head's half-width and the head length come from the shape's adjustment values, each
 * scaled by the shorter side, or default to a quarter of that side. int_3 then picks one of four
 * placements: the head on the right or left edge, pointing up or down, with the horizontal leg
 * along the opposite edge.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class BentUpArrowShape : ShapeBase
{
	internal BentUpArrowShape(IGraphicsCanvas canvas, float originX, float originY, DrawingShape shape)
		: base(canvas, originX, originY, shape)
	{
	}

	internal override GraphicsPath BuildPath(RectangleF bounds)
	{
		float x = bounds.X;
		float y = bounds.Y;
		float width = bounds.Width;
		float height = bounds.Height;
		float shaftWidth = 0f;
		float headHalfWidth = 0f;
		float headLength = 0f;
		// size is the shorter side, so for 100 by 60 bounds each default length is 60 × 0.25 = 15.
		float size = Math.Min(width, height);
		if (class1065_0.hyperlink != null)
		{
			// Once any values are present, up to three are read, and any value the list lacks
			// takes its default.
			if (class1065_0.hyperlink.arrayList_0.Count > 0)
			{
				// Each value read is divided by float_2 and used as a fraction of size, so a value
				// equal to float_2 gives the whole shorter side.
				shaftWidth = size * (Convert.ToSingle(class1065_0.hyperlink.arrayList_0[0]) / float_2);
				headHalfWidth = (class1065_0.hyperlink.arrayList_0.Count > 1) ? (size * Convert.ToSingle(class1065_0.hyperlink.arrayList_0[1]) / float_2) : (size * 0.25f);
				headLength = (class1065_0.hyperlink.arrayList_0.Count > 2) ? (size * Convert.ToSingle(class1065_0.hyperlink.arrayList_0[2]) / float_2) : (size * 0.25f);
			}
			else
			{
				shaftWidth = size * 0.25f;
				headHalfWidth = size * 0.25f;
				headLength = size * 0.25f;
			}
		}
		else
		{
			shaftWidth = size * 0.25f;
			headHalfWidth = size * 0.25f;
			headLength = size * 0.25f;
		}
		GraphicsPath graphicsPath = new GraphicsPath();
		// shaftOffset centres the shaft under the tip: with the 15/15 defaults it is 15 − 7.5 =
		// 7.5, so the shaft spans width−22.5 to width−7.5 around the tip at width−15.
		float shaftOffset = headHalfWidth - shaftWidth / 2f;
		PointF[] pts = new PointF[9];
		// An int_3 outside 1 to 4 matches no case, so all nine points stay at (0,0).
		switch (class1065_0.int_3)
		{
		case 1:
			// Traced for bounds (0,0,100,60) with the defaults: the head runs from (70,15) up to
			// the tip (85,0) and down to (100,15), the shaft spans x 77.5 to 92.5, and the leg
			// fills y 45 to 60 back to the left edge.
			pts[0] = new PointF(x + (width - 2f * headHalfWidth), y + headLength);
			pts[1] = new PointF(x + (width - headHalfWidth), y);
			pts[2] = new PointF(x + width, y + headLength);
			pts[3] = new PointF(x + (width - shaftOffset), y + headLength);
			pts[4] = new PointF(x + (width - shaftOffset), y + height);
			pts[5] = new PointF(x, y + height);
			pts[6] = new PointF(x, y + (height - shaftWidth));
			pts[7] = new PointF(x + (width - shaftWidth - shaftOffset), y + (height - shaftWidth));
			pts[8] = new PointF(x + (width - shaftWidth - shaftOffset), y + headLength);
			break;
		case 2:
			// Case 2 flips case 1 vertically: the tip is on the bottom edge and the leg runs along
			// the top.
			pts[0] = new PointF(x + (width - 2f * headHalfWidth), y + height - headLength);
			pts[1] = new PointF(x + (width - headHalfWidth), y + height);
			pts[2] = new PointF(x + width, y + height - headLength);
			pts[3] = new PointF(x + (width - shaftOffset), y + height - headLength);
			pts[4] = new PointF(x + (width - shaftOffset), y);
			pts[5] = new PointF(x, y);
			pts[6] = new PointF(x, y + shaftWidth);
			pts[7] = new PointF(x + (width - shaftWidth - shaftOffset), y + shaftWidth);
			pts[8] = new PointF(x + (width - shaftWidth - shaftOffset), y + height - headLength);
			break;
		case 3:
			pts[0] = new PointF(x + 2f * headHalfWidth, y + height - headLength);
			pts[1] = new PointF(x + headHalfWidth, y + height);
			pts[2] = new PointF(x, y + height - headLength);
			pts[3] = new PointF(x + shaftOffset, y + height - headLength);
			pts[4] = new PointF(x + shaftOffset, y);
			pts[5] = new PointF(x + width, y);
			pts[6] = new PointF(x + width, y + shaftWidth);
			pts[7] = new PointF(x + shaftWidth + shaftOffset, y + shaftWidth);
			pts[8] = new PointF(x + shaftWidth + shaftOffset, y + height - headLength);
			break;
		case 4:
			pts[0] = new PointF(x + 2f * headHalfWidth, y + headLength);
			pts[1] = new PointF(x + headHalfWidth, y);
			pts[2] = new PointF(x, y + headLength);
			pts[3] = new PointF(x + shaftOffset, y + headLength);
			pts[4] = new PointF(x + shaftOffset, y + height);
			pts[5] = new PointF(x + width, y + height);
			pts[6] = new PointF(x + width, y + height - shaftWidth);
			pts[7] = new PointF(x + shaftWidth + shaftOffset, y + height - shaftWidth);
			pts[8] = new PointF(x + shaftWidth + shaftOffset, y + headLength);
			break;
		}
		graphicsPath.AddPolygon(pts);
		return graphicsPath;
	}
}
