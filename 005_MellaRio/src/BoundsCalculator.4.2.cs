/*
 * Computes rectangles that enlarge a cell's bounds so that line end caps fit, keeping the cell's
 * left and top position. ComputeCellBounds picks one cap kind from the start and end caps and adds
 * margins scaled by the line width. ComputeFrameBounds gathers start and end extents through
 * ComputeBorderWidths, plus an offset taken from the first value of cell.aqdr.mdc, and grows the
 * width or height depending on whether aqef exceeds aqeh.
 */
using System;
using System.Drawing;

internal partial struct BoundsCalculator
{
	internal static RectangleF ComputeCellBounds(CellDescriptor cell)
	{
		RectangleF result = default(RectangleF);
		bool hasStartCap = false;
		bool hasEndCap = false;
		ArrowCapKind capKind = ArrowCapKind.None;
		// The end cap is checked second, so its kind replaces the start cap's kind when both are
		// set; bothCaps records that both are present.
		if (cell.aqeo().ajth() != ArrowCapKind.None)
		{
			capKind = cell.aqeo().ajth();
			hasStartCap = true;
		}
		if (cell.aqeo().ajtk() != ArrowCapKind.None)
		{
			capKind = cell.aqeo().ajtk();
			hasEndCap = true;
		}
		float lineWidth = cell.aqeo().ajtg();
		// Widths above 1 return the empty default rectangle. The negated comparison also sends NaN
		// there.
		if (!(lineWidth <= 1f))
		{
			return result;
		}
		float left = cell.aqej();
		float top = cell.aqek();
		RectangleF bounds = cell.aqem();
		bool bothCaps = hasStartCap && hasEndCap;
		switch (capKind)
		{
		case ArrowCapKind.Diamond:
		case ArrowCapKind.Oval:
			{
				// A bounds height no taller than the line width gets a fixed 12×width height. With
				// width 1 and both caps, 10 is added to the width and the height is 12.
				if (bounds.Height <= lineWidth)
				{
					float capHeight = 12f * lineWidth;
					float extraWidth = bothCaps ? lineWidth * 5f * 2f : lineWidth * 5f;
					return new RectangleF(left, top, bounds.Width + extraWidth, capHeight);
				}
				if (bounds.Width <= lineWidth)
				{
					float capWidth = 12f * lineWidth;
					float extraHeight = bothCaps ? 5f * lineWidth * 2f : 5f * lineWidth;
					return new RectangleF(left, top, capWidth, bounds.Height + extraHeight);
				}
				// With width 1, Diamond adds 8 on each axis and Oval adds 10.
				float margin = capKind == ArrowCapKind.Diamond ? 2f * (4f * lineWidth) : 2f * (5f * lineWidth);
				return new RectangleF(left, top, bounds.Width + margin, bounds.Height + margin);
			}
		case ArrowCapKind.Open:
			{
				if (bounds.Height <= lineWidth)
				{
					float capHeight = 12f * lineWidth;
					return new RectangleF(left, top, bounds.Width + lineWidth / 2f + 1f, capHeight);
				}
				if (bounds.Width <= lineWidth)
				{
					float capWidth = 12f * lineWidth;
					return new RectangleF(left, top, capWidth, bounds.Height + lineWidth / 2f + 1f);
				}
				// Only the axis picked by comparing aqef with aqeh grows; when they are equal, the
				// bounds size is returned unchanged.
				if (cell.aqef() > cell.aqeh())
				{
					return new RectangleF(left, top, bounds.Width + 10f, bounds.Height + 2f + 2f * (4f * lineWidth));
				}
				if (cell.aqef() < cell.aqeh())
				{
					return new RectangleF(left, top, bounds.Width + 2f * (4f * lineWidth), bounds.Height);
				}
				return new RectangleF(left, top, bounds.Width, bounds.Height);
			}
		default:
			{
				// With width 1, Triangle or Stealth gives a cap size of 9 and other kinds give 2.
				// The margin is 8 for Stealth or when both caps are present, and 4 otherwise.
				bool pointedCap = capKind == ArrowCapKind.Triangle || capKind == ArrowCapKind.Stealth;
				float capSize = pointedCap ? 9f * lineWidth : 2f * lineWidth;
				float margin = (capKind == ArrowCapKind.Stealth || bothCaps) ? 2f * (4f * lineWidth) : 4f * lineWidth;
				if (bounds.Height <= lineWidth)
				{
					return new RectangleF(left, top, bounds.Width + lineWidth / 2f + 1f, capSize);
				}
				if (bounds.Width <= lineWidth)
				{
					return new RectangleF(left, top, capSize, bounds.Height);
				}
				if (cell.aqef() > cell.aqeh())
				{
					return new RectangleF(left, top, bounds.Width, bounds.Height + margin);
				}
				if (cell.aqef() < cell.aqeh())
				{
					return new RectangleF(left, top, bounds.Width + margin, bounds.Height);
				}
				return new RectangleF(left, top, bounds.Width, bounds.Height);
			}
		}
	}

	internal static RectangleF ComputeFrameBounds(CellDescriptor cell)
	{
		float startExtent = 0f;
		float capLength = 0f;
		float endExtent = 0f;
		float extraWidth = 0f;
		float extraHeight = 0f;
		float offset = 0f;
		if (cell.aqdr != null && cell.aqdr.mdc.Count > 0)
		{
			float basis = cell.aqef() > cell.aqeh() ? cell.aqef() : cell.aqeh();
			// A value of 50000 gives no offset. With basis 200 and value 75000, the offset is
			// 200×25000/100000 = 50.
			offset = basis * (Convert.ToSingle(cell.aqdr.mdc[0]) - 50000f) / 100000f;
		}
		if (cell.aqeo().ajth() != ArrowCapKind.None)
		{
			// The start and end calls share capLength by ref but write separate extents.
			ComputeBorderWidths(cell.aqeo().ajth(), cell.aqeo().ajti(), cell.aqeo().ajtj(), cell.aqeo(), ref capLength, ref startExtent);
		}
		if (cell.aqeo().ajtk() != ArrowCapKind.None)
		{
			ComputeBorderWidths(cell.aqeo().ajtk(), cell.aqeo().ajtl(), cell.aqeo().ajsz(), cell.aqeo(), ref capLength, ref endExtent);
		}
		if (cell.aqef() > cell.aqeh())
		{
			float lineWidth = cell.aqeo().ajtg();
			// With width 1 and extents 6 and 4, an aqeh of 5 gives 1+2×6 = 13, while an aqeh of 10
			// gives the sum, 1+6+4 = 11.
			if (cell.aqeh() < startExtent || cell.aqeh() < endExtent)
			{
				float largerExtent = startExtent > endExtent ? startExtent : endExtent;
				extraHeight += lineWidth + 2f * largerExtent;
			}
			else
			{
				extraHeight += lineWidth + startExtent + endExtent;
			}
			// With aqef 100 and offset 70, the overhang is 70−50 plus half the line width.
			if (offset > cell.aqef() / 2f || offset < -cell.aqef() / 2f)
			{
				extraWidth += Math.Abs(offset) - cell.aqef() / 2f + lineWidth / 2f;
			}
		}
		else
		{
			float lineWidth = cell.aqeo().ajtg();
			extraWidth += lineWidth + startExtent + endExtent;
			if (offset > cell.aqeh() / 2f || offset < -cell.aqeh() / 2f)
			{
				extraHeight += Math.Abs(offset) - cell.aqeh() / 2f + lineWidth / 2f;
			}
		}
		float left = cell.aqej();
		float top = cell.aqek();
		RectangleF bounds = cell.aqem();
		return new RectangleF(left, top, bounds.Width + extraWidth, bounds.Height + extraHeight);
	}
}
