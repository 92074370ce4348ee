/*
 * Builds the outline of a four-way arrow as one 32-point GraphicsPath scaled to a bounding
 * rectangle: a central box with an arrowhead on each side. The shape's adjustment list is read
 * first. Each entry's yaa() id chooses which of four measurements its value replaces, and the rest
 * keep fixed defaults, all on a 0 to 21600 scale. The measurements are then scaled by the bounds'
 * width or height and mirrored about both centre lines to place the points. Nothing is kept
 * between calls, so each call reads the adjustments afresh.
 */
using System;

/// <summary>
/// Shape renderer whose path depends on up to four adjustment values taken from the inherited
/// ShapeAdjustments list.
/// </summary>
internal class AdjustableOutlineShape : ShapeRenderer3
{
	/// <summary>
	/// Passes every argument straight to ShapeRenderer3 and adds no state of its own.
	/// </summary>
	internal AdjustableOutlineShape(RenderContext2 context, float originLeft, float originTop, ShapeStyle style)
		: base(context, originLeft, originTop, style)
	{
	}

	/// <summary>
	/// Reads entry index of ShapeAdjustments, casts it to ShapeAdjustment and converts the result
	/// of xzz() to float. An index past the list's end or an entry of another type throws, so the
	/// path method only passes indexes below the count it switched on.
	/// </summary>
	private float AdjustmentValue(int index)
	{
		return Convert.ToSingle(((ShapeAdjustment)ShapeAdjustments[index]).xzz());
	}

	/// <summary>
	/// Returns a closed polygon for bounds. Every point is bounds.X or bounds.Y plus an offset, so
	/// the path lands at the rectangle's position rather than at the origin. With no adjustments, a
	/// 100 by 100 rectangle at 0,0 gives a left tip at (0, 50), a left head barb at about (12.57,
	/// 37.26) and a box corner at about (25.15, 25.15).
	/// </summary>
	internal override System.Drawing.Drawing2D.GraphicsPath __n5feceb66ffc86f38d952786c(System.Drawing.RectangleF bounds)
	{
		System.Drawing.Drawing2D.GraphicsPath graphicsPath = new System.Drawing.Drawing2D.GraphicsPath();
		// Eight measurements in four pairs, each pair sharing one 21600-scale value. One member of
		// each pair is scaled by bounds.Width for x offsets and the other by bounds.Height for y
		// offsets, so a non-square rectangle stretches the arrow. Combinations that match no
		// branch in cases 2 and 3 leave them at these zeros.
		float boxHalfWidth = 0f;
		float boxHalfHeight = 0f;
		float verticalHeadLeft = 0f;
		float horizontalHeadTop = 0f;
		float horizontalHeadLength = 0f;
		float verticalHeadLength = 0f;
		float verticalShaftLeft = 0f;
		float horizontalShaftTop = 0f;
		// Exactly 32 vertices, eight per side of the arrow, all assigned below before AddPolygon
		// reads the array.
		System.Drawing.PointF[] array = new System.Drawing.PointF[32];
		// The count picks a branch. A count of 0 or above 4 goes to default and ignores every
		// adjustment.
		int count = ShapeAdjustments.Count;
		switch (count)
		{
		// With one adjustment, yaa() 327 sets the box half-size, 328 the head barb offset, 329 the
		// head length, and any other id the shaft offset. The other three keep their defaults.
		case 1:
		{
			ShapeAdjustment first = (ShapeAdjustment)ShapeAdjustments[0];
			if (first.yaa() == 327)
			{
				// 327 scales both box half-sizes by the same value. For example, 10800 gives half
				// the width and half the height, so boxLeft and boxTop become 0 and the box fills
				// the bounds.
				boxHalfHeight = bounds.Height * (AdjustmentValue(0) / 21600f);
				boxHalfWidth = bounds.Width * (AdjustmentValue(0) / 21600f);
				horizontalHeadTop = bounds.Height * 8048f / 21600f;
				verticalHeadLeft = bounds.Width * 8048f / 21600f;
				verticalHeadLength = bounds.Height * 2716f / 21600f;
				horizontalHeadLength = bounds.Width * 2716f / 21600f;
				horizontalShaftTop = bounds.Height * 9468f / 21600f;
				verticalShaftLeft = bounds.Width * 9468f / 21600f;
			}
			else if (first.yaa() == 328)
			{
				// 0.24851851 equals 5368/21600 written as one factor, so the box half-height
				// default matches the half-width default.
				boxHalfHeight = bounds.Height * 0.24851851f;
				boxHalfWidth = bounds.Width * 5368f / 21600f;
				horizontalHeadTop = bounds.Height * AdjustmentValue(0) / 21600f;
				verticalHeadLeft = bounds.Width * AdjustmentValue(0) / 21600f;
				verticalHeadLength = bounds.Height * 2716f / 21600f;
				horizontalHeadLength = bounds.Width * 2716f / 21600f;
				horizontalShaftTop = bounds.Height * 9468f / 21600f;
				verticalShaftLeft = bounds.Width * 9468f / 21600f;
			}
			else if (first.yaa() == 329)
			{
				boxHalfHeight = bounds.Height * 0.24851851f;
				boxHalfWidth = bounds.Width * 5368f / 21600f;
				horizontalHeadTop = bounds.Height * 8048f / 21600f;
				verticalHeadLeft = bounds.Width * 8048f / 21600f;
				verticalHeadLength = bounds.Height * AdjustmentValue(0) / 21600f;
				horizontalHeadLength = bounds.Width * AdjustmentValue(0) / 21600f;
				horizontalShaftTop = bounds.Height * 9468f / 21600f;
				verticalShaftLeft = bounds.Width * 9468f / 21600f;
			}
			else
			{
				boxHalfHeight = bounds.Height * 0.24851851f;
				boxHalfWidth = bounds.Width * 5368f / 21600f;
				horizontalHeadTop = bounds.Height * 8048f / 21600f;
				verticalHeadLeft = bounds.Width * 8048f / 21600f;
				verticalHeadLength = bounds.Height * 2716f / 21600f;
				horizontalHeadLength = bounds.Width * 2716f / 21600f;
				horizontalShaftTop = bounds.Height * AdjustmentValue(0) / 21600f;
				verticalShaftLeft = bounds.Width * AdjustmentValue(0) / 21600f;
			}
			break;
		}
		// Two adjustments must appear as one of the listed ascending id pairs; the first value
		// goes to the lower id's measurement and the second to the higher id's. Any other pair,
		// such as a reversed order or a repeated id, matches no branch and leaves all eight
		// measurements at zero.
		case 2:
		{
			ShapeAdjustment first = (ShapeAdjustment)ShapeAdjustments[0];
			ShapeAdjustment second = (ShapeAdjustment)ShapeAdjustments[1];
			if (first.yaa() == 327 && second.yaa() == 328)
			{
				boxHalfHeight = bounds.Height * (AdjustmentValue(0) / 21600f);
				boxHalfWidth = bounds.Width * (AdjustmentValue(0) / 21600f);
				horizontalHeadTop = bounds.Height * AdjustmentValue(1) / 21600f;
				verticalHeadLeft = bounds.Width * AdjustmentValue(1) / 21600f;
				verticalHeadLength = bounds.Height * 2716f / 21600f;
				horizontalHeadLength = bounds.Width * 2716f / 21600f;
				horizontalShaftTop = bounds.Height * 9468f / 21600f;
				verticalShaftLeft = bounds.Width * 9468f / 21600f;
			}
			else if (first.yaa() == 327 && second.yaa() == 329)
			{
				boxHalfHeight = bounds.Height * (AdjustmentValue(0) / 21600f);
				boxHalfWidth = bounds.Width * (AdjustmentValue(0) / 21600f);
				horizontalHeadTop = bounds.Height * 8048f / 21600f;
				verticalHeadLeft = bounds.Width * 8048f / 21600f;
				verticalHeadLength = bounds.Height * AdjustmentValue(1) / 21600f;
				horizontalHeadLength = bounds.Width * AdjustmentValue(1) / 21600f;
				horizontalShaftTop = bounds.Height * 9468f / 21600f;
				verticalShaftLeft = bounds.Width * 9468f / 21600f;
			}
			else if (first.yaa() == 327 && second.yaa() == 330)
			{
				boxHalfHeight = bounds.Height * (AdjustmentValue(0) / 21600f);
				boxHalfWidth = bounds.Width * (AdjustmentValue(0) / 21600f);
				horizontalHeadTop = bounds.Height * 8048f / 21600f;
				verticalHeadLeft = bounds.Width * 8048f / 21600f;
				verticalHeadLength = bounds.Height * 2716f / 21600f;
				horizontalHeadLength = bounds.Width * 2716f / 21600f;
				horizontalShaftTop = bounds.Height * AdjustmentValue(1) / 21600f;
				verticalShaftLeft = bounds.Width * AdjustmentValue(1) / 21600f;
			}
			else if (first.yaa() == 328 && second.yaa() == 329)
			{
				boxHalfHeight = bounds.Height * 0.24851851f;
				boxHalfWidth = bounds.Width * 5368f / 21600f;
				horizontalHeadTop = bounds.Height * AdjustmentValue(0) / 21600f;
				verticalHeadLeft = bounds.Width * AdjustmentValue(0) / 21600f;
				verticalHeadLength = bounds.Height * AdjustmentValue(1) / 21600f;
				horizontalHeadLength = bounds.Width * AdjustmentValue(1) / 21600f;
				horizontalShaftTop = bounds.Height * 9468f / 21600f;
				verticalShaftLeft = bounds.Width * 9468f / 21600f;
			}
			else if (first.yaa() == 328 && second.yaa() == 330)
			{
				boxHalfHeight = bounds.Height * 0.24851851f;
				boxHalfWidth = bounds.Width * 5368f / 21600f;
				horizontalHeadTop = bounds.Height * AdjustmentValue(0) / 21600f;
				verticalHeadLeft = bounds.Width * AdjustmentValue(0) / 21600f;
				verticalHeadLength = bounds.Height * 2716f / 21600f;
				horizontalHeadLength = bounds.Width * 2716f / 21600f;
				horizontalShaftTop = bounds.Height * AdjustmentValue(1) / 21600f;
				verticalShaftLeft = bounds.Width * AdjustmentValue(1) / 21600f;
			}
			else if (first.yaa() == 329 && second.yaa() == 330)
			{
				boxHalfHeight = bounds.Height * 0.24851851f;
				boxHalfWidth = bounds.Width * 5368f / 21600f;
				horizontalHeadTop = bounds.Height * 8048f / 21600f;
				verticalHeadLeft = bounds.Width * 8048f / 21600f;
				verticalHeadLength = bounds.Height * AdjustmentValue(0) / 21600f;
				horizontalHeadLength = bounds.Width * AdjustmentValue(0) / 21600f;
				horizontalShaftTop = bounds.Height * AdjustmentValue(1) / 21600f;
				verticalShaftLeft = bounds.Width * AdjustmentValue(1) / 21600f;
			}
			break;
		}
		// Three adjustments are matched the same way, against listed ascending id triples; any
		// other triple leaves the measurements at zero.
		case 3:
		{
			ShapeAdjustment first = (ShapeAdjustment)ShapeAdjustments[0];
			ShapeAdjustment second = (ShapeAdjustment)ShapeAdjustments[1];
			ShapeAdjustment third = (ShapeAdjustment)ShapeAdjustments[2];
			if (first.yaa() == 327 && second.yaa() == 328 && third.yaa() == 329)
			{
				boxHalfHeight = bounds.Height * (AdjustmentValue(0) / 21600f);
				boxHalfWidth = bounds.Width * (AdjustmentValue(0) / 21600f);
				horizontalHeadTop = bounds.Height * AdjustmentValue(1) / 21600f;
				verticalHeadLeft = bounds.Width * AdjustmentValue(1) / 21600f;
				verticalHeadLength = bounds.Height * AdjustmentValue(2) / 21600f;
				horizontalHeadLength = bounds.Width * AdjustmentValue(2) / 21600f;
				horizontalShaftTop = bounds.Height * 9468f / 21600f;
				verticalShaftLeft = bounds.Width * 9468f / 21600f;
			}
			else if (first.yaa() == 327 && second.yaa() == 329 && third.yaa() == 330)
			{
				boxHalfHeight = bounds.Height * (AdjustmentValue(0) / 21600f);
				boxHalfWidth = bounds.Width * (AdjustmentValue(0) / 21600f);
				horizontalHeadTop = bounds.Height * 8048f / 21600f;
				verticalHeadLeft = bounds.Width * 8048f / 21600f;
				verticalHeadLength = bounds.Height * AdjustmentValue(1) / 21600f;
				horizontalHeadLength = bounds.Width * AdjustmentValue(1) / 21600f;
				horizontalShaftTop = bounds.Height * AdjustmentValue(2) / 21600f;
				verticalShaftLeft = bounds.Width * AdjustmentValue(2) / 21600f;
			}
			else if (first.yaa() == 328 && second.yaa() == 329 && third.yaa() == 330)
			{
				boxHalfHeight = bounds.Height * 0.24851851f;
				boxHalfWidth = bounds.Width * 5368f / 21600f;
				horizontalHeadTop = bounds.Height * AdjustmentValue(0) / 21600f;
				verticalHeadLeft = bounds.Width * AdjustmentValue(0) / 21600f;
				verticalHeadLength = bounds.Height * AdjustmentValue(1) / 21600f;
				horizontalHeadLength = bounds.Width * AdjustmentValue(1) / 21600f;
				horizontalShaftTop = bounds.Height * AdjustmentValue(2) / 21600f;
				verticalShaftLeft = bounds.Width * AdjustmentValue(2) / 21600f;
			}
			else if (first.yaa() == 327 && second.yaa() == 328 && third.yaa() == 330)
			{
				boxHalfHeight = bounds.Height * (AdjustmentValue(0) / 21600f);
				boxHalfWidth = bounds.Width * (AdjustmentValue(0) / 21600f);
				horizontalHeadTop = bounds.Height * AdjustmentValue(1) / 21600f;
				verticalHeadLeft = bounds.Width * AdjustmentValue(1) / 21600f;
				verticalHeadLength = bounds.Height * 2716f / 21600f;
				horizontalHeadLength = bounds.Width * 2716f / 21600f;
				horizontalShaftTop = bounds.Height * AdjustmentValue(2) / 21600f;
				verticalShaftLeft = bounds.Width * AdjustmentValue(2) / 21600f;
			}
			break;
		}
		// Four adjustments are used by position without checking ids: value 0 is the box
		// half-size, 1 the head barb offset, 2 the head length and 3 the shaft offset.
		case 4:
			boxHalfHeight = bounds.Height * (AdjustmentValue(0) / 21600f);
			boxHalfWidth = bounds.Width * (AdjustmentValue(0) / 21600f);
			horizontalHeadTop = bounds.Height * AdjustmentValue(1) / 21600f;
			verticalHeadLeft = bounds.Width * AdjustmentValue(1) / 21600f;
			verticalHeadLength = bounds.Height * AdjustmentValue(2) / 21600f;
			horizontalHeadLength = bounds.Width * AdjustmentValue(2) / 21600f;
			horizontalShaftTop = bounds.Height * AdjustmentValue(3) / 21600f;
			verticalShaftLeft = bounds.Width * AdjustmentValue(3) / 21600f;
			break;
		// Defaults in 21600 units: box half-size 5368, head barb offset 8048, head length 2716,
		// shaft offset 9468.
		default:
			boxHalfHeight = bounds.Height * 0.24851851f;
			boxHalfWidth = bounds.Width * 5368f / 21600f;
			horizontalHeadTop = bounds.Height * 8048f / 21600f;
			verticalHeadLeft = bounds.Width * 8048f / 21600f;
			verticalHeadLength = bounds.Height * 2716f / 21600f;
			horizontalHeadLength = bounds.Width * 2716f / 21600f;
			horizontalShaftTop = bounds.Height * 9468f / 21600f;
			verticalShaftLeft = bounds.Width * 9468f / 21600f;
			break;
		}
		// The box is centred, so each side keeps (size - 2 * halfSize) / 2 as its offset from the
		// bounds edge. With width 100 and the default half width 24.85, boxLeft is (100 - 49.70) /
		// 2 = 25.15.
		float boxLeft = (bounds.Width - boxHalfWidth * 2f) / 2f;
		float boxTop = (bounds.Height - boxHalfHeight * 2f) / 2f;
		// Points run clockwise on screen, starting at the left tip. They go up through the left
		// head and shaft to the box's top-left corner, then around the top, right and bottom
		// arrows in turn.
		array[0] = new System.Drawing.PointF(bounds.X, bounds.Y + bounds.Height / 2f);
		// Upper barb of the left head: horizontalHeadLength in from the left, horizontalHeadTop
		// down from the top. With the defaults, the shaft edge at 9468 lies farther from the top
		// than the barb at 8048, so the head is wider than the shaft.
		array[1] = new System.Drawing.PointF(bounds.X + horizontalHeadLength, bounds.Y + horizontalHeadTop);
		array[2] = new System.Drawing.PointF(bounds.X + horizontalHeadLength, bounds.Y + horizontalShaftTop);
		// Shaft meets the box's left side. boxLeft serves as an x offset here and boxTop as a y
		// offset in the next point.
		array[3] = new System.Drawing.PointF(bounds.X + boxLeft, bounds.Y + horizontalShaftTop);
		array[4] = new System.Drawing.PointF(bounds.X + boxLeft, bounds.Y + boxTop);
		array[5] = new System.Drawing.PointF(bounds.X + verticalShaftLeft, bounds.Y + boxTop);
		array[6] = new System.Drawing.PointF(bounds.X + verticalShaftLeft, bounds.Y + verticalHeadLength);
		array[7] = new System.Drawing.PointF(bounds.X + verticalHeadLeft, bounds.Y + verticalHeadLength);
		// Top tip at the horizontal centre. Points 9 to 15 mirror points 1 to 7 across the
		// vertical centre line by subtracting the same offsets from bounds.Width.
		array[8] = new System.Drawing.PointF(bounds.X + bounds.Width / 2f, bounds.Y);
		array[9] = new System.Drawing.PointF(bounds.X + bounds.Width - verticalHeadLeft, bounds.Y + verticalHeadLength);
		array[10] = new System.Drawing.PointF(bounds.X + bounds.Width - verticalShaftLeft, bounds.Y + verticalHeadLength);
		array[11] = new System.Drawing.PointF(bounds.X + bounds.Width - verticalShaftLeft, bounds.Y + boxTop);
		array[12] = new System.Drawing.PointF(bounds.X + (bounds.Width - boxLeft), bounds.Y + boxTop);
		array[13] = new System.Drawing.PointF(bounds.X + (bounds.Width - boxLeft), bounds.Y + horizontalShaftTop);
		array[14] = new System.Drawing.PointF(bounds.X + bounds.Width - horizontalHeadLength, bounds.Y + horizontalShaftTop);
		array[15] = new System.Drawing.PointF(bounds.X + bounds.Width - horizontalHeadLength, bounds.Y + horizontalHeadTop);
		// Right tip. Points 17 to 31 reflect the upper half across the horizontal centre by
		// measuring y from the bottom edge, using bounds.Height minus the same offsets.
		array[16] = new System.Drawing.PointF(bounds.X + bounds.Width, bounds.Y + bounds.Height / 2f);
		array[17] = new System.Drawing.PointF(bounds.X + bounds.Width - horizontalHeadLength, bounds.Y + bounds.Height - horizontalHeadTop);
		array[18] = new System.Drawing.PointF(bounds.X + bounds.Width - horizontalHeadLength, bounds.Y + bounds.Height - horizontalShaftTop);
		array[19] = new System.Drawing.PointF(bounds.X + bounds.Width - boxLeft, bounds.Y + bounds.Height - horizontalShaftTop);
		array[20] = new System.Drawing.PointF(bounds.X + (bounds.Width - boxLeft), bounds.Y + bounds.Height - boxTop);
		array[21] = new System.Drawing.PointF(bounds.X + (bounds.Width - verticalShaftLeft), bounds.Y + bounds.Height - boxTop);
		array[22] = new System.Drawing.PointF(bounds.X + bounds.Width - verticalShaftLeft, bounds.Y + bounds.Height - verticalHeadLength);
		array[23] = new System.Drawing.PointF(bounds.X + bounds.Width - verticalHeadLeft, bounds.Y + bounds.Height - verticalHeadLength);
		// Bottom tip, the mirror of point 8.
		array[24] = new System.Drawing.PointF(bounds.X + bounds.Width / 2f, bounds.Y + bounds.Height);
		array[25] = new System.Drawing.PointF(bounds.X + verticalHeadLeft, bounds.Y + bounds.Height - verticalHeadLength);
		array[26] = new System.Drawing.PointF(bounds.X + verticalShaftLeft, bounds.Y + bounds.Height - verticalHeadLength);
		array[27] = new System.Drawing.PointF(bounds.X + verticalShaftLeft, bounds.Y + bounds.Height - boxTop);
		array[28] = new System.Drawing.PointF(bounds.X + boxLeft, bounds.Y + bounds.Height - boxTop);
		array[29] = new System.Drawing.PointF(bounds.X + boxLeft, bounds.Y + bounds.Height - horizontalShaftTop);
		array[30] = new System.Drawing.PointF(bounds.X + horizontalHeadLength, bounds.Y + bounds.Height - horizontalShaftTop);
		array[31] = new System.Drawing.PointF(bounds.X + horizontalHeadLength, bounds.Y + bounds.Height - horizontalHeadTop);
		// AddPolygon closes the figure back to point 0, so the last point, the left head's lower
		// barb, needs no repeat of the first.
		graphicsPath.AddPolygon(array);
		return graphicsPath;
	}
}

