/*
 * Builds the outline of a two-headed bent arrow as one closed 12-point polygon inside the given
 * bounds. Shaft width, head width and head length come from the transform's adjustment values,
 * each a fraction of the shorter side scaled by 100000, or default to a quarter of that side.
 * FlipMode picks one of four mirrored layouts. Each layout puts one head on the top or bottom edge
 * and the other on the left or right edge, joined by a shaft with one right-angle bend.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class CrossShape : ShapeBase2
{
	internal CrossShape(RenderContext2 context, float left, float top, ShapeStyle style) : base(context, left, top, style)
	{
	}

	internal override GraphicsPath CreateOutline(RectangleF bounds)
	{
		float x = bounds.X;
		float y = bounds.Y;
		float width = bounds.Width;
		float height = bounds.Height;
		float shaftWidth = 0f;
		float headWidth = 0f;
		float headLength = 0f;
		// All three measures scale from the shorter side, so a wide box does not stretch the
		// heads.
		float size = Math.Min(width, height);
		// Only the first value is needed; a missing second or third value falls back to a quarter
		// of size. For example, size 80 with values 10000 and 50000 gives shaftWidth 8, headWidth
		// 40 and headLength 20.
		if (transform.Adjustments != null && transform.Adjustments.Values.Count > 0)
		{
			shaftWidth = size * (Convert.ToSingle(transform.Adjustments.Values[0]) / 100000f);
			headWidth = transform.Adjustments.Values.Count > 1 ? size * Convert.ToSingle(transform.Adjustments.Values[1]) / 100000f : size * 0.25f;
			headLength = transform.Adjustments.Values.Count > 2 ? size * Convert.ToSingle(transform.Adjustments.Values[2]) / 100000f : size * 0.25f;
		}
		else
		{
			shaftWidth = size * 0.25f;
			headWidth = size * 0.25f;
			headLength = size * 0.25f;
		}
		GraphicsPath graphicsPath = new GraphicsPath();
		// A head spans 2 * headWidth with the shaft centred in it, so inset is the gap from the
		// head's outer edge to the shaft's near side. With defaults on a 100 by 80 box, size 80
		// gives 20 for each measure and inset 10.
		float inset = headWidth - shaftWidth / 2f;
		PointF[] array = new PointF[12];
		switch (transform.FlipMode)
		{
		// Mode 1 traced at x = y = 0 on that 100 by 80 box: the up head runs (60,20), tip (80,0),
		// (100,20). The shaft goes down between x 70 and 90, bends left between y 50 and 70, and
		// ends in the left head with tip (0,60).
		case 1:
			array[0] = new PointF(x + (width - 2f * headWidth), y + headLength);
			array[1] = new PointF(x + (width - headWidth), y);
			array[2] = new PointF(x + width, y + headLength);
			array[3] = new PointF(x + (width - inset), y + headLength);
			array[4] = new PointF(x + (width - inset), y + (height - inset));
			array[5] = new PointF(x + headLength, y + (height - inset));
			array[6] = new PointF(x + headLength, y + height);
			array[7] = new PointF(x, y + (height - headWidth));
			array[8] = new PointF(x + headLength, y + (height - 2f * headWidth));
			array[9] = new PointF(x + headLength, y + (height - 2f * headWidth + inset));
			array[10] = new PointF(x + (width - 2f * headWidth + inset), y + (height - 2f * headWidth + inset));
			array[11] = new PointF(x + (width - 2f * headWidth + inset), y + headLength);
			break;
		// Mode 2 mirrors mode 1 top to bottom, with each y becoming height minus y, so the
		// vertical head points down out of the bottom edge.
		case 2:
			array[0] = new PointF(x + (width - 2f * headWidth), y + height - headLength);
			array[1] = new PointF(x + (width - headWidth), y + height);
			array[2] = new PointF(x + width, y + height - headLength);
			array[3] = new PointF(x + (width - inset), y + height - headLength);
			array[4] = new PointF(x + (width - inset), y + inset);
			array[5] = new PointF(x + headLength, y + inset);
			array[6] = new PointF(x + headLength, y);
			array[7] = new PointF(x, y + headWidth);
			array[8] = new PointF(x + headLength, y + 2f * headWidth);
			array[9] = new PointF(x + headLength, y + 2f * headWidth - inset);
			array[10] = new PointF(x + (width - 2f * headWidth + inset), y + 2f * headWidth - inset);
			array[11] = new PointF(x + (width - 2f * headWidth + inset), y + height - headLength);
			break;
		// Mode 3 mirrors mode 2 left to right, putting the down-pointing head at the left and the
		// side head on the right edge.
		case 3:
			array[0] = new PointF(x + 2f * headWidth, y + height - headLength);
			array[1] = new PointF(x + headWidth, y + height);
			array[2] = new PointF(x, y + height - headLength);
			array[3] = new PointF(x + inset, y + height - headLength);
			array[4] = new PointF(x + inset, y + inset);
			array[5] = new PointF(x + width - headLength, y + inset);
			array[6] = new PointF(x + width - headLength, y);
			array[7] = new PointF(x + width, y + headWidth);
			array[8] = new PointF(x + width - headLength, y + 2f * headWidth);
			array[9] = new PointF(x + width - headLength, y + 2f * headWidth - inset);
			array[10] = new PointF(x + 2f * headWidth - inset, y + 2f * headWidth - inset);
			array[11] = new PointF(x + 2f * headWidth - inset, y + height - headLength);
			break;
		// Mode 4 mirrors mode 1 left to right: the up head sits at the top left and the side head
		// points out of the right edge.
		case 4:
			array[0] = new PointF(x + 2f * headWidth, y + headLength);
			array[1] = new PointF(x + headWidth, y);
			array[2] = new PointF(x, y + headLength);
			array[3] = new PointF(x + inset, y + headLength);
			array[4] = new PointF(x + inset, y + height - inset);
			array[5] = new PointF(x + width - headLength, y + height - inset);
			array[6] = new PointF(x + width - headLength, y + height);
			array[7] = new PointF(x + width, y + height - headWidth);
			array[8] = new PointF(x + width - headLength, y + height - 2f * headWidth);
			array[9] = new PointF(x + width - headLength, y + height - 2f * headWidth + inset);
			array[10] = new PointF(x + 2f * headWidth - inset, y + height - 2f * headWidth + inset);
			array[11] = new PointF(x + 2f * headWidth - inset, y + headLength);
			break;
		}
		graphicsPath.AddPolygon(array);
		return graphicsPath;
	}
}
