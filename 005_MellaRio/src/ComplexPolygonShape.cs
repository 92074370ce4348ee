/*
 * Builds an 11-point closed polygon shaped as a box with an arrow running to the opposite edge.
 * The arrow points down for orientations 1 and 4 and up for 2 and 3. Adjust values in 1/21600
 * units of the size set the box height, head inset, head base offset and shaft inset. The size
 * comes from ShapeContext.ause(), not from the bounds argument.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class ComplexPolygonShape : ShapeBase2
{
	internal ComplexPolygonShape(RenderContext context, float offsetX, float offsetY, ShapeStyle style) : base(context, offsetX, offsetY, style)
	{
	}

	internal override GraphicsPath __n5feceb66ffc86f38d952786c(RectangleF bounds)
	{
		float left = hel;
		float top = hem;
		float width = ShapeContext.ause().Width;
		float height = ShapeContext.ause().Height;
		float boxHeight = 0f;
		float headInset = 0f;
		float headBaseOffset = 0f;
		float shaftInset = 0f;
		int count = ShapeContext.aurl.agsc.Count;
		// When there are exactly four values, they are read by position, whatever their kinds.
		if (count == 4)
		{
			boxHeight = height * (AdjustAt(0) / 21600f);
			headInset = width * AdjustAt(1) / 21600f;
			headBaseOffset = height * AdjustAt(2) / 21600f;
			shaftInset = width * AdjustAt(3) / 21600f;
		}
		else if (count >= 1 && count <= 3)
		{
			// With one to three values, the defaults are set first and each value then replaces
			// the one its kind selects, from 327 for box height through 330 for shaft inset. If
			// the kinds are not strictly ascending, all four stay 0.
			if (HasAscendingKinds(count))
			{
				boxHeight = height * 14294f / 21600f;
				headInset = width * 5233f / 21600f;
				headBaseOffset = height * 18106f / 21600f;
				shaftInset = width * 7905f / 21600f;
				for (int index = 0; index < count; index++)
				{
					AdjustValue adjust = (AdjustValue)ShapeContext.aurl.agsc[index];
					float value = Convert.ToSingle(adjust.xyp());
					switch (adjust.xyq())
					{
						case 327:
							boxHeight = height * (value / 21600f);
							break;
						case 328:
							headInset = width * value / 21600f;
							break;
						case 329:
							headBaseOffset = height * value / 21600f;
							break;
						case 330:
							shaftInset = width * value / 21600f;
							break;
					}
				}
			}
		}
		else
		{
			// With no values or more than four, the defaults apply. For a 216 × 216 box they give
			// a box height of 142.94, head inset 52.33, head base offset 181.06 and shaft inset
			// 79.05.
			boxHeight = height * 14294f / 21600f;
			headInset = width * 5233f / 21600f;
			headBaseOffset = height * 18106f / 21600f;
			shaftInset = width * 7905f / 21600f;
		}
		// These derivations cancel out: shaftEdge equals shaftInset, headEdge equals headInset and
		// headBaseBottom equals headBaseOffset.
		float shaftWidth = width - 2f * shaftInset;
		float headHalfWidth = width / 2f - headInset;
		float headBaseTop = height - headBaseOffset;
		float boxEdge = boxHeight;
		float headBaseBottom = height - headBaseTop;
		float headEdge = width / 2f - headHalfWidth;
		float shaftEdge = width / 2f - shaftWidth / 2f;
		PointF[] points = new PointF[11];
		GraphicsPath graphicsPath = new GraphicsPath();
		int orientation = ShapeContext.InitialState;
		switch (orientation)
		{
			case 1:
			case 4:
				// With the defaults above, the shaft runs at x 79.05 from y 142.94 to 181.06,
				// widens out to x 52.33 and meets the tip at (108, 216).
				points[0] = new PointF(left, top);
				points[1] = new PointF(left, top + boxEdge);
				points[2] = new PointF(left + shaftEdge, top + boxEdge);
				points[3] = new PointF(left + shaftEdge, top + headBaseBottom);
				points[4] = new PointF(left + headEdge, top + headBaseBottom);
				points[5] = new PointF(left + width / 2f, top + height);
				points[6] = new PointF(left + width - headEdge, top + headBaseBottom);
				points[7] = new PointF(left + width - shaftEdge, top + headBaseBottom);
				points[8] = new PointF(left + width - shaftEdge, top + boxEdge);
				points[9] = new PointF(left + width, top + boxEdge);
				points[10] = new PointF(left + width, top);
				break;
			case 2:
			case 3:
				// Mirror of the previous case: the box sits at the bottom and the tip at the top
				// centre.
				points[0] = new PointF(left, top + height - boxEdge);
				points[1] = new PointF(left + shaftEdge, top + height - boxEdge);
				points[2] = new PointF(left + shaftEdge, top + headBaseTop);
				points[3] = new PointF(left + headEdge, top + headBaseTop);
				points[4] = new PointF(left + width / 2f, top);
				points[5] = new PointF(left + width - headEdge, top + headBaseTop);
				points[6] = new PointF(left + width - shaftEdge, top + headBaseTop);
				points[7] = new PointF(left + width - shaftEdge, top + height - boxEdge);
				points[8] = new PointF(left + width, top + height - boxEdge);
				points[9] = new PointF(left + width, top + height);
				points[10] = new PointF(left, top + height);
				break;
		}
		graphicsPath.AddPolygon(points);
		return graphicsPath;
	}

	private float AdjustAt(int index)
	{
		return Convert.ToSingle(((AdjustValue)ShapeContext.aurl.agsc[index]).xyp());
	}

	/// <summary>
	/// Kinds must rise strictly, starting at 327 or above and ending at 330 or below; for example
	/// 327, 329 passes, while 328, 328 or 331 fails.
	/// </summary>
	private bool HasAscendingKinds(int count)
	{
		int previous = 326;
		for (int index = 0; index < count; index++)
		{
			int kind = ((AdjustValue)ShapeContext.aurl.agsc[index]).xyq();
			if (kind <= previous || kind > 330)
			{
				return false;
			}
			previous = kind;
		}
		return true;
	}
}
