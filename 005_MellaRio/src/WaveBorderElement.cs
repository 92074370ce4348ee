/*
 * Builds the outline of a band whose top and bottom edges are waves, using the shape's rectangle
 * and up to two adjustment values. The RectangleF override does not read its argument; it takes
 * left, top, width and height from Shape and delegates to the four-float overload. That overload
 * turns the adjustments into a wave height and a horizontal offset. It shortens the wave to width
 * minus twice the offset's size and shifts one edge by that amount, so the top and bottom waves
 * are staggered.
 */
using System;
using System.Drawing.Drawing2D;
using System.Drawing;

internal class WaveBorderElement : ShapeRenderer3
{
	internal WaveBorderElement(RenderContext2 context, float originLeft, float originTop, ShapeStyle style)
		: base(context, originLeft, originTop, style)
	{
	}

	internal override GraphicsPath __n5feceb66ffc86f38d952786c(RectangleF bounds)
	{
		float left = Shape.autk();
		float top = Shape.autm();
		float width = Shape.auth();
		float height = Shape.autj();
		return __n5feceb66ffc86f38d952786c(left, top, width, height);
	}

	public GraphicsPath __n5feceb66ffc86f38d952786c(float left, float top, float width, float height)
	{
		GraphicsPath graphicsPath = new GraphicsPath();
		float waveHeight = 0f;
		float offset = 0f;
		// With one adjustment whose yaa() is 327, its value sets the wave height and the offset
		// stays zero. With one adjustment of any other id, its value sets the offset and the
		// height uses the 2880 default. With two, the first sets the height and the second the
		// offset. With none or more than two, both use defaults.
		int adjustmentCount = Shape.ausx.agtn.Count;
		switch (adjustmentCount)
		{
		case 1:
			if (((ShapeAdjustment)Shape.ausx.agtn[0]).yaa() == 327)
			{
				waveHeight = Convert.ToSingle(((ShapeAdjustment)Shape.ausx.agtn[0]).xzz()) * height / 21600f;
				offset = 0f * width / 21600f;
			}
			else
			{
				waveHeight = 2880f * height / 21600f;
				// Offsets are measured from 10800, so that value gives no shift. Example: width
				// 216 and value 12960 give (12960 − 10800) × 216 / 21600 = 21.6.
				offset = (Convert.ToSingle(((ShapeAdjustment)Shape.ausx.agtn[0]).xzz()) - 10800f) * width / 21600f;
			}
			break;
		case 2:
			waveHeight = Convert.ToSingle(((ShapeAdjustment)Shape.ausx.agtn[0]).xzz()) * height / 21600f;
			offset = (Convert.ToSingle(((ShapeAdjustment)Shape.ausx.agtn[1]).xzz()) - 10800f) * width / 21600f;
			break;
		default:
			waveHeight = 2880f * height / 21600f;
			offset = 0f * width / 21600f;
			break;
		}
		// Continuing the example, waveWidth = 216 − 2 × 21.6 = 172.8. A positive offset runs the
		// top wave from left + 43.2 to the right edge and the bottom wave from left to left +
		// 172.8. A negative offset swaps which edge is shifted.
		float waveWidth = width - 2f * Math.Abs(offset);
		// When Shape.auuk() and Shape.auuj() differ, the top edge is traced right to left and the
		// bottom left to right; when they are equal, the directions are reversed. Each half wave
		// starts and ends waveHeight in from its edge, with both control points at one x. The
		// control points sit 2 waveHeight outward and 4 inward, so the curve swings past the edge
		// and back.
		if (Shape.auuk() != Shape.auuj())
		{
			if (offset >= 0f)
			{
				graphicsPath.AddBezier(left + width, top + waveHeight, left + 2f * Math.Abs(offset) + 3f * waveWidth / 4f, top - 2f * waveHeight, left + 2f * Math.Abs(offset) + 3f * waveWidth / 4f, top + 4f * waveHeight, left + 2f * Math.Abs(offset) + waveWidth / 2f, top + waveHeight);
				graphicsPath.AddBezier(left + 2f * Math.Abs(offset) + 1f * waveWidth / 2f, top + waveHeight, left + 2f * Math.Abs(offset) + waveWidth / 4f, top - 2f * waveHeight, left + 2f * Math.Abs(offset) + waveWidth / 4f, top + 4f * waveHeight, left + 2f * Math.Abs(offset), top + waveHeight);
				graphicsPath.AddBezier(left, top + height - waveHeight, left + waveWidth / 4f, top + height + 2f * waveHeight, left + waveWidth / 4f, top + height - 4f * waveHeight, left + waveWidth / 2f, top + height - waveHeight);
				graphicsPath.AddBezier(left + waveWidth / 2f, top + height - waveHeight, left + 3f * waveWidth / 4f, top + height + 2f * waveHeight, left + 3f * waveWidth / 4f, top + height - 4f * waveHeight, left + waveWidth, top + height - waveHeight);
			}
			else
			{
				graphicsPath.AddBezier(left + waveWidth, top + waveHeight, left + 3f * waveWidth / 4f, top - 2f * waveHeight, left + 3f * waveWidth / 4f, top + 4f * waveHeight, left + waveWidth / 2f, top + waveHeight);
				graphicsPath.AddBezier(left + waveWidth / 2f, top + waveHeight, left + waveWidth / 4f, top - 2f * waveHeight, left + waveWidth / 4f, top + 4f * waveHeight, left, top + waveHeight);
				graphicsPath.AddBezier(left + 2f * Math.Abs(offset), top + height - waveHeight, left + 2f * Math.Abs(offset) + waveWidth / 4f, top + height + 2f * waveHeight, left + 2f * Math.Abs(offset) + waveWidth / 4f, top + height - 4f * waveHeight, left + 2f * Math.Abs(offset) + waveWidth / 2f, top + height - waveHeight);
				graphicsPath.AddBezier(left + 2f * Math.Abs(offset) + waveWidth / 2f, top + height - waveHeight, left + 2f * Math.Abs(offset) + 3f * waveWidth / 4f, top + height + 2f * waveHeight, left + 2f * Math.Abs(offset) + 3f * waveWidth / 4f, top + height - 4f * waveHeight, left + width, top + height - waveHeight);
			}
			// The path joins the end of the top wave to the start of the bottom one with a
			// straight side. CloseFigure adds the other side, from the end of the bottom wave back
			// to the start of the top wave.
			graphicsPath.CloseFigure();
		}
		else
		{
			if (offset >= 0f)
			{
				graphicsPath.AddBezier(left, top + waveHeight, left + waveWidth / 4f, top - 2f * waveHeight, left + 1f * waveWidth / 4f, top + 4f * waveHeight, left + waveWidth / 2f, top + waveHeight);
				graphicsPath.AddBezier(left + 1f * waveWidth / 2f, top + waveHeight, left + 1f * waveWidth / 2f + waveWidth / 4f, top - 2f * waveHeight, left + 1f * waveWidth / 2f + 1f * waveWidth / 4f, top + 4f * waveHeight, left + waveWidth, top + waveHeight);
				graphicsPath.AddBezier(left + width, top + height - waveHeight, left + 2f * Math.Abs(offset) + 3f * waveWidth / 4f, top + height + 2f * waveHeight, left + 2f * Math.Abs(offset) + 3f * waveWidth / 4f, top + height - 4f * waveHeight, left + 2f * Math.Abs(offset) + waveWidth / 2f, top + height - waveHeight);
				graphicsPath.AddBezier(left + 2f * Math.Abs(offset) + waveWidth / 2f, top + height - waveHeight, left + 2f * Math.Abs(offset) + 1f * waveWidth / 4f, top + height + 2f * waveHeight, left + 2f * Math.Abs(offset) + 1f * waveWidth / 4f, top + height - 4f * waveHeight, left + 2f * Math.Abs(offset), top + height - waveHeight);
			}
			else
			{
				graphicsPath.AddBezier(left + 2f * Math.Abs(offset), top + waveHeight, left + 2f * Math.Abs(offset) + waveWidth / 4f, top - 2f * waveHeight, left + 2f * Math.Abs(offset) + 1f * waveWidth / 4f, top + 4f * waveHeight, left + 2f * Math.Abs(offset) + waveWidth / 2f, top + waveHeight);
				graphicsPath.AddBezier(left + 2f * Math.Abs(offset) + 1f * waveWidth / 2f, top + waveHeight, left + 2f * Math.Abs(offset) + 1f * waveWidth / 2f + waveWidth / 4f, top - 2f * waveHeight, left + 2f * Math.Abs(offset) + 1f * waveWidth / 2f + 1f * waveWidth / 4f, top + 4f * waveHeight, left + width, top + waveHeight);
				graphicsPath.AddBezier(left + waveWidth, top + height - waveHeight, left + 3f * waveWidth / 4f, top + height + 2f * waveHeight, left + 3f * waveWidth / 4f, top + height - 4f * waveHeight, left + waveWidth / 2f, top + height - waveHeight);
				graphicsPath.AddBezier(left + waveWidth / 2f, top + height - waveHeight, left + 1f * waveWidth / 4f, top + height + 2f * waveHeight, left + 1f * waveWidth / 4f, top + height - 4f * waveHeight, left, top + height - waveHeight);
			}
			// Closing here gives the region the same two straight sides as the other branch, so
			// fills cover the whole band.
			graphicsPath.CloseFigure();
		}
		return graphicsPath;
	}
}
