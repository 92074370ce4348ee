/*
 * Draws a vertical axis's labels, its crossing line and its tick marks by issuing line and text
 * calls through scale.ahxy() and DrawRotatedText. RenderRow works out a pixel offset for the
 * crossing position and lays values out in equal-height slots counted by paf. It then hands that
 * offset to RenderCellBorder, which spaces major and minor ticks by value units. RenderCell
 * instead spaces ticks by a fixed division count. Both tick methods can repeat their pass once,
 * moved right by a positive shift, and both use IsWithinSpan to stop walking along the axis.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using System.Drawing.Text;

internal partial struct AxisLabelLayout
{
	/// <summary>
	/// Draws the crossing line and axis line, then one label per entry of scale.ahxh that passes
	/// the orientation and stride checks, and finally the ticks through RenderCellBorder.
	/// </summary>
	private static void RenderRow(RenderContext2 context, AxisScale scale)
	{
		ChartModel2 model = scale.ahxw();
		BlockStyle block = model.aghk();
		PointF[] corners = ChartLayoutEngine.GetCornerPoints(model);
		ChartLayoutEngine.GetAnchorPoint(model);

		// The flag picks which end the crossing value is measured from, so the offset counts from
		// the top or the bottom of the value range.
		double crossValue;
		if (model.aghg().__n2c624232cdd221771294dfbb())
		{
			crossValue = model.aghg().__nb17ef6d19c7a5b1ee83b907c() - model.aghg().__n4b227777d4dd1fc61c6f884f();
		}
		else
		{
			crossValue = model.aghg().__n4b227777d4dd1fc61c6f884f() - model.aghg().__nf5ca38f748a1d6eaf726b8a4();
		}
		// The ratio of crossValue to the range is scaled to block.ager() pixels and truncated; an
		// empty range gives 0 instead of dividing by zero. With a range of 0 to 10, a middle value
		// of 4, the flag false and ager 200, this gives 4 / 10 * 200 = 80.
		int crossOffset = model.aghg().__nb17ef6d19c7a5b1ee83b907c() == model.aghg().__nf5ca38f748a1d6eaf726b8a4() ? 0 : (int)(crossValue / (model.aghg().__nb17ef6d19c7a5b1ee83b907c() - model.aghg().__nf5ca38f748a1d6eaf726b8a4()) * block.ager());

		if (crossOffset != 0)
		{
			scale.ahxy().__n5feceb66ffc86f38d952786c(corners[0].X + crossOffset, corners[0].Y, corners[0].X + crossOffset, corners[0].Y - block.aget());
		}
		// This line sits at the unshifted corner, so with a nonzero offset both lines can be
		// drawn.
		if (model.__n5f9c4ab08cac7457e9111a30() >= 0)
		{
			scale.ahxy().__n5feceb66ffc86f38d952786c(corners[0].X, corners[0].Y, corners[0].X, corners[0].Y - block.aget());
		}
		// Only NextTo moves the corner, so the label column computed below follows the crossing
		// line; other orientations keep labels at the plot edge.
		if (scale.__n6f4b6612125fb3a0daecd279() == Orientation.NextTo)
		{
			corners[0].X += crossOffset;
		}

		ArrayList values = scale.ahxh;
		float labelOffset = scale.ahyc().tcr();
		float halfHeight = scale.ahxc / 2f;
		Alignment alignment = Alignment.Right;
		// The label box ends labelOffset pixels left of the axis and is ahxb wide, which together
		// with right alignment keeps text clear of the axis.
		float left = corners[0].X - scale.ahxb - labelOffset;
		TextStyle2 style = scale.ahyc();
		ArrayList items = scale.ahxw().aghe().avlv();
		// Item text is used only when the style asks for it and the list is not empty; otherwise
		// pag formats the raw value.
		bool useItems = style.__n4e07408562bedb8b60ce05c1() && items.Count > 0;

		int maximum = (int)scale.__nb17ef6d19c7a5b1ee83b907c();
		int minimum = (int)scale.__nf5ca38f748a1d6eaf726b8a4();
		SeriesRange range = scale.__n4523540f1504cd17100c4835();
		int slotCount = paf(range, maximum, minimum, scale.ahxw().__n9f14025af0065b30e47e23eb()) + 1;
		// The value range is cut into paf(...) + 1 equal slots; for example aget 200 with 4 slots
		// gives slots 50 pixels high.
		float slotHeight = block.aget() / slotCount;

		for (int index = 0; index < values.Count; index++)
		{
			int value = Convert.ToInt32(scale.ahxh[index]);
			int slot = paf(range, value, minimum, scale.ahxw().__n9f14025af0065b30e47e23eb());
			float offset = slotHeight * slot;
			// Adding half a slot puts the label in the slot's middle, so slot 2 of 50-pixel slots
			// sits 125 pixels in.
			offset += slotHeight / 2f;

			float centerY;
			// With the flag set, slots are counted downward from the top edge; otherwise upward
			// from the bottom corner.
			if (scale.__n2c624232cdd221771294dfbb())
			{
				centerY = corners[0].Y - block.aget() + offset;
			}
			else
			{
				centerY = corners[0].Y - offset;
			}

			if (scale.__n6f4b6612125fb3a0daecd279() == Orientation.None)
			{
				continue;
			}
			// Only every nth index is labelled, n being __n535fa30d7e25dd8a49f15367(); with n = 3,
			// indices 0, 3 and 6 are drawn.
			if (index % scale.__n535fa30d7e25dd8a49f15367() != 0)
			{
				continue;
			}

			string text = "";
			Color color = style.__n6b86b273ff34fce19d6b804e();
			if (useItems)
			{
				// Indices past the end of the item list fall back to empty text and a false flag
				// rather than reading out of range.
				string itemText = index < items.Count ? ((Item)items[index]).__nd4735e3a265e16eee03f5971() : "";
				bool itemFlag = index < items.Count && ((Item)items[index]).__n6b86b273ff34fce19d6b804e();
				text = TextFormatter.cud(scale.ahxh[index], itemText, itemFlag);
				color = TextFormatter.cud(scale.ahxh[index], itemText, color);
			}
			else
			{
				text = pag(scale, scale.ahxh[index]);
				color = TextFormatter.cud(scale.ahxh[index], style.__nd4735e3a265e16eee03f5971(), color);
			}

			// The box is ahxc high and centred on centerY, then rounded to whole pixels before
			// drawing.
			RectangleF bounds = new RectangleF(left, centerY - halfHeight, scale.ahxb, scale.ahxc);
			DrawRotatedText(context, Rectangle.Round(bounds), text, style.__nef2d127de37b942baad06145(), style.__n5feceb66ffc86f38d952786c(), color, alignment, Alignment.Center);
		}

		// The crossing offset is passed as the shift, so ticks are repeated at the crossing line
		// when it lies to the right.
		RenderCellBorder(context, crossOffset, scale);
	}

	/// <summary>
	/// Draws ticks at a fixed spacing of the axis height divided by divisions, with major marks
	/// every __nb7a56873cd771f2c446d369b() steps and a minor mark halfway back from each.
	/// </summary>
	private static void RenderCell(RenderContext2 context, AxisScale scale, int shift, int divisions)
	{
		ChartModel2 model = scale.ahxw();
		BlockStyle block = model.aghk();
		// Returns early when neither tick mode is set or when scale.ahxy().tde() is false.
		if (scale.__n3fdba35f04dc8c462986c992() == LayoutMode.None && scale.__n4523540f1504cd17100c4835() == LayoutMode.None)
		{
			return;
		}
		if (!scale.ahxy().tde())
		{
			return;
		}
		PointF[] corners = ChartLayoutEngine.GetCornerPoints(model);
		// Runs at most twice: once at the corner and, for a positive shift, once more moved right
		// by it; shift is then zeroed so the second pass returns.
		while (true)
		{
			bool majorInside = false;
			bool majorOutside = false;
			switch (scale.__n3fdba35f04dc8c462986c992())
			{
			case LayoutMode.Cross:
				majorInside = true;
				majorOutside = true;
				break;
			case LayoutMode.Inside:
				majorInside = true;
				break;
			case LayoutMode.Outside:
				majorOutside = true;
				break;
			}

			bool minorInside = false;
			bool minorOutside = false;
			switch (scale.__n4523540f1504cd17100c4835())
			{
			case LayoutMode.Cross:
				minorInside = true;
				minorOutside = true;
				break;
			case LayoutMode.Inside:
				minorInside = true;
				break;
			case LayoutMode.Outside:
				minorOutside = true;
				break;
			}

			PointF start;
			PointF end;
			// The start is the top edge when the flag is set, otherwise the bottom; step is then
			// positive going down or negative going up.
			if (scale.__n2c624232cdd221771294dfbb())
			{
				start = new PointF(corners[0].X, corners[0].Y - block.aget());
				end = new PointF(corners[0].X, corners[0].Y);
			}
			else
			{
				start = new PointF(corners[0].X, corners[0].Y);
				end = new PointF(corners[0].X, corners[0].Y - block.aget());
			}

			float step = (end.Y - start.Y) / divisions;
			float x = start.X;
			float position = start.Y;
			float tickLength = ScaleByPointFour(scale.ahyc().__n5feceb66ffc86f38d952786c().Size);

			while (IsWithinSpan(position, start.Y, end.Y))
			{
				if (majorInside)
				{
					scale.ahxy().__n5feceb66ffc86f38d952786c(x, position, x + tickLength, position);
				}
				if (majorOutside)
				{
					scale.ahxy().__n5feceb66ffc86f38d952786c(x - tickLength, position, x, position);
				}
				// The minor mark sits half a major interval behind the current position, between
				// it and the previous major mark, and is dropped when that falls outside the span.
				float minorPosition = position - scale.__nb7a56873cd771f2c446d369b() * step / 2f;
				if (IsWithinSpan(minorPosition, start.Y, end.Y))
				{
					if (minorInside)
					{
						scale.ahxy().__n5feceb66ffc86f38d952786c(x, minorPosition, x + tickLength, minorPosition);
					}
					if (minorOutside)
					{
						scale.ahxy().__n5feceb66ffc86f38d952786c(x - tickLength, minorPosition, x, minorPosition);
					}
				}
				position += scale.__nb7a56873cd771f2c446d369b() * step;
			}

			// The loop stops at the first position outside the span, so the minor mark between the
			// last major mark and that position is added here. For an upward span of -200 with an
			// interval of -40 the test holds; for a downward span of 200 with an interval of 40 it
			// does not.
			if (scale.__nb7a56873cd771f2c446d369b() * step > end.Y - start.Y)
			{
				float halfPosition = position - scale.__nb7a56873cd771f2c446d369b() * step / 2f;
				if (IsWithinSpan(halfPosition, start.Y, end.Y))
				{
					if (minorInside)
					{
						scale.ahxy().__n5feceb66ffc86f38d952786c(x, halfPosition, x + tickLength, halfPosition);
					}
					if (minorOutside)
					{
						scale.ahxy().__n5feceb66ffc86f38d952786c(x - tickLength, halfPosition, x, halfPosition);
					}
				}
			}

			if (shift <= 0)
			{
				return;
			}
			corners[0].X += shift;
			shift = 0;
		}
	}

	/// <summary>
	/// Draws value-based ticks in two walks from the same start: major ticks of one length first,
	/// then minor ticks of a shorter length, each advancing by its own interval.
	/// </summary>
	private static void RenderCellBorder(RenderContext2 context, int shift, AxisScale scale)
	{
		ChartModel2 model = scale.ahxw();
		BlockStyle block = model.aghk();
		if (scale.__n3fdba35f04dc8c462986c992() == LayoutMode.None && scale.__n4523540f1504cd17100c4835() == LayoutMode.None)
		{
			return;
		}
		if (!scale.ahxy().tde())
		{
			return;
		}
		PointF[] corners = ChartLayoutEngine.GetCornerPoints(model);
		while (true)
		{
			bool majorInside = false;
			bool majorOutside = false;
			switch (scale.__n3fdba35f04dc8c462986c992())
			{
			case LayoutMode.Cross:
				majorInside = true;
				majorOutside = true;
				break;
			case LayoutMode.Inside:
				majorInside = true;
				break;
			case LayoutMode.Outside:
				majorOutside = true;
				break;
			}

			PointF start;
			PointF end;
			if (scale.__n2c624232cdd221771294dfbb())
			{
				start = new PointF(corners[0].X, corners[0].Y - block.aget());
				end = new PointF(corners[0].X, corners[0].Y);
			}
			else
			{
				start = new PointF(corners[0].X, corners[0].Y);
				end = new PointF(corners[0].X, corners[0].Y - block.aget());
			}

			SeriesRange range = scale.__n4523540f1504cd17100c4835();
			double span;
			// When ahxx() is 0 and the position is Date, the span counts slots as RenderRow does;
			// otherwise it is the plain value difference.
			if ((int)scale.ahxx() == 0 && scale.__n4e07408562bedb8b60ce05c1() == AxisPosition.Date)
			{
				span = paf(range, (int)scale.__nb17ef6d19c7a5b1ee83b907c(), (int)scale.__nf5ca38f748a1d6eaf726b8a4(), scale.ahxw().__n9f14025af0065b30e47e23eb()) + 1;
			}
			else
			{
				span = scale.__nb17ef6d19c7a5b1ee83b907c() - scale.__nf5ca38f748a1d6eaf726b8a4();
			}

			// Pixels per value unit, negative when walking upward; for example 4 units over -200
			// pixels gives -50.
			float unit = (float)((end.Y - start.Y) / span);
			float x = start.X;
			float position = start.Y;
			float majorLength = ScaleByPointFour(scale.ahyc().__n5feceb66ffc86f38d952786c().Size);

			while (IsWithinSpan(position, start.Y, end.Y))
			{
				if (majorInside)
				{
					scale.ahxy().__n5feceb66ffc86f38d952786c(x, position, x + majorLength, position);
				}
				if (majorOutside)
				{
					scale.ahxy().__n5feceb66ffc86f38d952786c(x - majorLength, position, x, position);
				}
				// Each major step converts the major interval through pag and paf into units, then
				// into pixels with unit.
				position += unit * paf(range, pag(scale.__n4523540f1504cd17100c4835(), scale.__ne629fa6598d732768f7c726b(), (int)scale.__n8527a891e224136950ff32ca(), (int)scale.__nf5ca38f748a1d6eaf726b8a4(), scale.ahxw().__n9f14025af0065b30e47e23eb()), (int)scale.__nf5ca38f748a1d6eaf726b8a4(), scale.ahxw().__n9f14025af0065b30e47e23eb());
			}

			bool minorInside = false;
			bool minorOutside = false;
			switch (scale.__n4523540f1504cd17100c4835())
			{
			case LayoutMode.Cross:
				minorInside = true;
				minorOutside = true;
				break;
			case LayoutMode.Inside:
				minorInside = true;
				break;
			case LayoutMode.Outside:
				minorOutside = true;
				break;
			}

			// The minor walk restarts at the start point, so minor marks also fall on major
			// positions.
			x = start.X;
			position = start.Y;
			float minorLength = ScaleByPointTwoEight(scale.ahyc().__n5feceb66ffc86f38d952786c().Size);

			while (IsWithinSpan(position, start.Y, end.Y))
			{
				if (minorInside)
				{
					scale.ahxy().__n5feceb66ffc86f38d952786c(x, position, x + minorLength, position);
				}
				if (minorOutside)
				{
					scale.ahxy().__n5feceb66ffc86f38d952786c(x - minorLength, position, x, position);
				}
				position += unit * paf(range, pag(scale.__n4523540f1504cd17100c4835(), scale.__n9400f1b21cb527d7fa3d3eab(), (int)scale.__n4ec9599fc203d176a301536c(), (int)scale.__nf5ca38f748a1d6eaf726b8a4(), scale.ahxw().__n9f14025af0065b30e47e23eb()), (int)scale.__nf5ca38f748a1d6eaf726b8a4(), scale.ahxw().__n9f14025af0065b30e47e23eb());
			}

			if (shift <= 0)
			{
				return;
			}
			corners[0].X += shift;
			shift = 0;
		}
	}

	/// <summary>
	/// True when value lies between start and end in either direction, or rounds to either end. The
	/// rounding check absorbs float drift from repeated adding; for example 99.6 against an end of
	/// 100 still counts.
	/// </summary>
	private static bool IsWithinSpan(float value, float start, float end)
	{
		return (start <= value && value <= end)
			|| (start >= value && value >= end)
			|| Math.Round(value) == Math.Round(start)
			|| Math.Round(value) == Math.Round(end);
	}
}
