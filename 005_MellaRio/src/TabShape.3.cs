/*
 * Builds one 11-point polygon outlining a box with an arrow attached, placed at hfa, hfb and sized
 * from ShapeHost. Up to four host parameters, each tagged with a kind from 327 to 330, override
 * one of four proportions in 21600ths of the size: box width, arrow-head extent, neck position or
 * shaft inset. Any proportion not overridden keeps a fixed default fraction. A direction code on
 * the host then puts either the box on the right with the arrow pointing left, or the box on the
 * left with the arrow pointing right.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class TabShape : ShapeBase
{
	internal TabShape(RenderContext context, float left, float top, ShapeStyle style) : base(context, left, top, style)
	{
	}

	/// <summary>
	/// The bounds argument is not read; the size comes from ShapeHost instead. With a 100 by 100
	/// size and the defaults, the box is 66.18 wide, the head spans y 24.23 to 75.77, the neck sits
	/// at x 83.82 and the shaft runs from y 36.6 to 63.4.
	/// </summary>
	internal override GraphicsPath __n5feceb66ffc86f38d952786c(RectangleF bounds)
	{
		float a = hfa;
		float b = hfb;
		float width = ShapeHost.ausv().Width;
		float height = ShapeHost.ausv().Height;
		float boxWidth = 0f;
		float headHalfHeight = 0f;
		float neckX = 0f;
		float shaftTop = 0f;
		int count = ShapeHost.ausc.agss.Count;
		// With no parameters, or more than four, the default case applies.
		switch (count)
		{
		// A single parameter whose kind is outside 327 to 330 leaves all four values at zero.
		case 1:
			switch (Kind(0))
			{
			case 327:
				// Kinds 327 and 329 measure back from the right edge, so a value of 0 gives the
				// full width and 21600 gives zero.
				boxWidth = width - width * (Value(0) / 21600f);
				headHalfHeight = height * 5233f / 21600f;
				neckX = width * 18106f / 21600f;
				shaftTop = height * 7905f / 21600f;
				break;
			case 328:
				boxWidth = width * 14294f / 21600f;
				headHalfHeight = height * Value(0) / 21600f;
				neckX = width * 18106f / 21600f;
				shaftTop = height * 7905f / 21600f;
				break;
			case 329:
				boxWidth = width * 14294f / 21600f;
				headHalfHeight = height * 5233f / 21600f;
				neckX = width - width * Value(0) / 21600f;
				shaftTop = height * 7905f / 21600f;
				break;
			case 330:
				boxWidth = width * 14294f / 21600f;
				headHalfHeight = height * 5233f / 21600f;
				neckX = width * 18106f / 21600f;
				shaftTop = height * Value(0) / 21600f;
				break;
			}
			break;
		// A pair matches only in ascending kind order; any other pair leaves all four values at
		// zero.
		case 2:
			if (Kind(0) == 327 && Kind(1) == 328)
			{
				boxWidth = width - width * (Value(0) / 21600f);
				headHalfHeight = height * Value(1) / 21600f;
				neckX = width * 18106f / 21600f;
				shaftTop = height * 7905f / 21600f;
			}
			else if (Kind(0) == 327 && Kind(1) == 329)
			{
				boxWidth = width - width * (Value(0) / 21600f);
				headHalfHeight = height * 5233f / 21600f;
				neckX = width - width * Value(1) / 21600f;
				shaftTop = height * 7905f / 21600f;
			}
			else if (Kind(0) == 327 && Kind(1) == 330)
			{
				boxWidth = width - width * (Value(0) / 21600f);
				headHalfHeight = height * 5233f / 21600f;
				neckX = width * 18106f / 21600f;
				shaftTop = height * Value(1) / 21600f;
			}
			else if (Kind(0) == 328 && Kind(1) == 329)
			{
				boxWidth = width * 14294f / 21600f;
				headHalfHeight = height * Value(0) / 21600f;
				neckX = width - width * Value(1) / 21600f;
				shaftTop = height * 7905f / 21600f;
			}
			else if (Kind(0) == 328 && Kind(1) == 330)
			{
				boxWidth = width * 14294f / 21600f;
				headHalfHeight = height * Value(0) / 21600f;
				neckX = width * 18106f / 21600f;
				shaftTop = height * Value(1) / 21600f;
			}
			else if (Kind(0) == 329 && Kind(1) == 330)
			{
				boxWidth = width * 14294f / 21600f;
				headHalfHeight = height * 5233f / 21600f;
				neckX = width - width * Value(0) / 21600f;
				shaftTop = height * Value(1) / 21600f;
			}
			break;
		// As with pairs, only the four ascending triples are matched.
		case 3:
			if (Kind(0) == 327 && Kind(1) == 328 && Kind(2) == 329)
			{
				boxWidth = width - width * (Value(0) / 21600f);
				headHalfHeight = height * Value(1) / 21600f;
				neckX = width - width * Value(2) / 21600f;
				shaftTop = height * 7905f / 21600f;
			}
			else if (Kind(0) == 327 && Kind(1) == 328 && Kind(2) == 330)
			{
				boxWidth = width - width * (Value(0) / 21600f);
				headHalfHeight = height * Value(1) / 21600f;
				neckX = width * 18106f / 21600f;
				shaftTop = height * Value(2) / 21600f;
			}
			else if (Kind(0) == 327 && Kind(1) == 329 && Kind(2) == 330)
			{
				boxWidth = width - width * (Value(0) / 21600f);
				headHalfHeight = height * 5233f / 21600f;
				neckX = width - width * Value(1) / 21600f;
				shaftTop = height * Value(2) / 21600f;
			}
			else if (Kind(0) == 328 && Kind(1) == 329 && Kind(2) == 330)
			{
				boxWidth = width * 14294f / 21600f;
				headHalfHeight = height * Value(0) / 21600f;
				neckX = width - width * Value(1) / 21600f;
				shaftTop = height * Value(2) / 21600f;
			}
			break;
		// Four parameters are read by position as 327, 328, 329 and 330 without checking their
		// kinds.
		case 4:
			boxWidth = width - width * (Value(0) / 21600f);
			headHalfHeight = height * Value(1) / 21600f;
			neckX = width - width * Value(2) / 21600f;
			shaftTop = height * Value(3) / 21600f;
			break;
		default:
			boxWidth = width * 14294f / 21600f;
			headHalfHeight = height * 5233f / 21600f;
			neckX = width * 18106f / 21600f;
			shaftTop = height * 7905f / 21600f;
			break;
		}
		// These steps round-trip: headTop ends equal to headHalfHeight, shaftOffset to shaftTop
		// and neckFromLeft to neckX. For example, height 100 and shaftTop 36.6 give shaftHeight
		// 26.8 and shaftOffset 36.6.
		float shaftHeight = height - 2f * shaftTop;
		float headInset = height / 2f - headHalfHeight;
		float neckFromRight = width - neckX;
		float boxEdge = boxWidth;
		float boxSize = boxEdge;
		float neckFromLeft = width - neckFromRight;
		float headTop = height / 2f - headInset;
		float shaftOffset = height / 2f - shaftHeight / 2f;
		GraphicsPath graphicsPath = new GraphicsPath();
		PointF[] array = new PointF[11];
		// Any direction code other than 1 to 4 returns an empty path.
		switch (ShapeHost.aurq)
		{
		// This is the mirrored outline: the box is at the right edge, the tip is at x = a at
		// mid-height, and the neck sits at width minus neckX from the left.
		case 1:
		case 2:
			// The points go around the box from its top-left corner, then out along the lower
			// shaft edge to the tip and back along the upper edge.
			array[0] = new PointF(a + width - boxSize, b);
			array[1] = new PointF(a + width, b);
			array[2] = new PointF(a + width, b + height);
			array[3] = new PointF(a + width - boxSize, b + height);
			array[4] = new PointF(a + width - boxSize, b + height - shaftOffset);
			array[5] = new PointF(a + neckFromRight, b + height - shaftOffset);
			array[6] = new PointF(a + neckFromRight, b + height - headTop);
			array[7] = new PointF(a, b + height / 2f);
			array[8] = new PointF(a + neckFromRight, b + headTop);
			array[9] = new PointF(a + neckFromRight, b + shaftOffset);
			array[10] = new PointF(a + width - boxSize, b + shaftOffset);
			graphicsPath.AddPolygon(array);
			break;
		case 3:
		case 4:
			array[0] = new PointF(a, b);
			array[1] = new PointF(a + boxSize, b);
			array[2] = new PointF(a + boxSize, b + shaftOffset);
			array[3] = new PointF(a + neckFromLeft, b + shaftOffset);
			array[4] = new PointF(a + neckFromLeft, b + headTop);
			array[5] = new PointF(a + width, b + height / 2f);
			array[6] = new PointF(a + neckFromLeft, b + height - headTop);
			array[7] = new PointF(a + neckFromLeft, b + height - shaftOffset);
			array[8] = new PointF(a + boxSize, b + height - shaftOffset);
			array[9] = new PointF(a + boxSize, b + height);
			array[10] = new PointF(a, b + height);
			graphicsPath.AddPolygon(array);
			break;
		}
		return graphicsPath;
	}

	/// <summary>
	/// The list entry is cast to ShapeParameter, so an entry of another type throws
	/// InvalidCastException.
	/// </summary>
	private static int Kind(int index)
	{
		return ((ShapeParameter)ShapeHost.ausc.agss[index]).xzf();
	}

	/// <summary>
	/// The result is in 21600ths of the width or height, depending on the kind.
	/// </summary>
	private static float Value(int index)
	{
		return Convert.ToSingle(((ShapeParameter)ShapeHost.ausc.agss[index]).xze());
	}
}
