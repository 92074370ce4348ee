/*
 * Builds one polygon: a straight stem ending in a single arrow head, joined to a crossbar that has
 * a head at each end, all placed at bounds.X and bounds.Y. Three values from
 * class1065_0.hyperlink.arrayList_0 are each divided by float_2 and scaled by the shorter side to
 * give the shaft thickness, head half-width and head length. int_3 2 or 3 points the single head
 * down with the bar at the top; 1 or 4 flips it.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class CircularArrowShape : ShapeBase
{
	internal CircularArrowShape(IGraphicsCanvas canvas, float x, float y, DrawingShape shape) : base(canvas, x, y, shape)
	{
	}
	internal override GraphicsPath CreatePath(RectangleF bounds)
	{
		float left = bounds.X;
		float top = bounds.Y;
		float width = bounds.Width;
		float height = bounds.Height;
		float shaftThickness = 0f;
		float headHalfWidth = 0f;
		float headLength = 0f;
		float minSide = Math.Min(width, height);
		if (this.class1065_0.hyperlink != null)
		{
			// All three values are required; with fewer values, or no hyperlink, each measure is a
			// quarter of the shorter side.
			if (this.class1065_0.hyperlink.arrayList_0.Count > 2)
			{
				shaftThickness = minSide * (Convert.ToSingle(this.class1065_0.hyperlink.arrayList_0[0]) / this.float_2);
				headHalfWidth = minSide * Convert.ToSingle(this.class1065_0.hyperlink.arrayList_0[1]) / this.float_2;
				headLength = minSide * Convert.ToSingle(this.class1065_0.hyperlink.arrayList_0[2]) / this.float_2;
				// Both special cases test the second value: 50000f zeroes the head length and zero
				// zeroes the shaft.
				if (Convert.ToSingle(this.class1065_0.hyperlink.arrayList_0[1]) == 50000f)
				{
					headLength = 0f;
				}
				if (Convert.ToSingle(this.class1065_0.hyperlink.arrayList_0[1]) == 0f)
				{
					shaftThickness = 0f;
				}
			}
			else
			{
				shaftThickness = minSide * 0.25f;
				headHalfWidth = minSide * 0.25f;
				headLength = minSide * 0.25f;
			}
		}
		else
		{
			shaftThickness = minSide * 0.25f;
			headHalfWidth = minSide * 0.25f;
			headLength = minSide * 0.25f;
		}
		// Example for a 100 by 100 frame at the defaults (25 each). sideInset 25 puts the single
		// head at x 25..75, and shaftInset 37.5 puts the stem at x 37.5..62.5. shaftOffset 12.5
		// centres the 25-thick bar within the side heads' 50-high span.
		float sideInset = width / 2f - headHalfWidth;
		float headDepth = headLength;
		float halfShaft = shaftThickness / 2f;
		float shaftOffset = headHalfWidth - shaftThickness / 2f;
		float shaftInset = width / 2f - halfShaft;
		PointF[] array = new PointF[17];
		int direction = this.class1065_0.int_3;
		if (direction == 2 || direction == 3)
		{
			// The outline runs from the single head's left corner to its tip and up the stem's
			// right side. It then follows the bar's lower edge, rounds the right tip, returns
			// along the bar's upper edge, rounds the left tip and comes down the stem's left side.
			array[0] = new PointF(left + sideInset, top + height - headDepth);
			array[1] = new PointF(left + width / 2f, top + height);
			array[2] = new PointF(left + width - sideInset, top + height - headDepth);
			array[3] = new PointF(left + width - shaftInset, top + height - headDepth);
			array[4] = new PointF(left + width - shaftInset, top + shaftOffset + shaftThickness);
			array[5] = new PointF(left + width - headDepth, top + shaftOffset + shaftThickness);
			array[6] = new PointF(left + width - headDepth, top + 2f * headHalfWidth);
			array[7] = new PointF(left + width, top + headHalfWidth);
			array[8] = new PointF(left + width - headDepth, top);
			array[9] = new PointF(left + width - headDepth, top + shaftOffset);
			array[10] = new PointF(left + headDepth, top + shaftOffset);
			array[11] = new PointF(left + headDepth, top);
			array[12] = new PointF(left, top + headHalfWidth);
			array[13] = new PointF(left + headDepth, top + 2f * headHalfWidth);
			array[14] = new PointF(left + headDepth, top + 2f * headHalfWidth - shaftOffset);
			array[15] = new PointF(left + shaftInset, top + 2f * headHalfWidth - shaftOffset);
			array[16] = new PointF(left + shaftInset, top + height - headDepth);
		}
		else if (direction == 1 || direction == 4)
		{
			// This is the same outline flipped vertically; Height - shaftOffset - halfShaft is the
			// y of both side tips.
			array[0] = new PointF(left + sideInset, top + headDepth);
			array[1] = new PointF(left + width / 2f, top);
			array[2] = new PointF(left + width - sideInset, top + headDepth);
			array[3] = new PointF(left + width - shaftInset, top + headDepth);
			array[4] = new PointF(left + width - shaftInset, top + height - shaftOffset - 2f * halfShaft);
			array[5] = new PointF(left + width - headDepth, top + height - shaftOffset - 2f * halfShaft);
			array[6] = new PointF(left + width - headDepth, top + height - 2f * shaftOffset - 2f * halfShaft);
			array[7] = new PointF(left + width, top + height - shaftOffset - halfShaft);
			array[8] = new PointF(left + width - headDepth, top + height);
			array[9] = new PointF(left + width - headDepth, top + height - shaftOffset);
			array[10] = new PointF(left + headDepth, top + height - shaftOffset);
			array[11] = new PointF(left + headDepth, top + height);
			array[12] = new PointF(left, top + height - shaftOffset - halfShaft);
			array[13] = new PointF(left + headDepth, top + height - 2f * shaftOffset - 2f * halfShaft);
			array[14] = new PointF(left + headDepth, top + height - shaftOffset - 2f * halfShaft);
			array[15] = new PointF(left + shaftInset, top + height - shaftOffset - 2f * halfShaft);
			array[16] = new PointF(left + shaftInset, top + headDepth);
		}
		// AddPolygon closes the seventeen points; an int_3 outside 1 to 4 leaves all of them at
		// (0,0).
		GraphicsPath graphicsPath = new GraphicsPath();
		graphicsPath.AddPolygon(array);
		return graphicsPath;
	}
}
