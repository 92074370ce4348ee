/*
 * Paints a vertical value axis: the axis line, labels on one side of the plot or of the axis,
 * major ticks, and short minor segments. PaintRows turns each value into a y coordinate by
 * multiplying a per-unit pixel height by the count that CountYearsBetween returns. A second pass
 * steps by the minor interval and hands each non-major position to PaintRowBand. PaintRowBand uses
 * the label position, the reversed flag and the child's oyp flag to decide whether a segment
 * reaches left of x, right of x, or both ways.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct LabelLayout2
{
	private static void PaintRowBand(RenderContext context, ValueRange range, bool reversed, float x, float y, Rectangle bounds)
	{
		ValueRange child = ResolveChildItem(range);
		bool drawAfter = false;
		bool drawBefore = false;
		LabelPosition4 position = range.__n4523540f1504cd17100c4835();
		switch (position)
		{
		case LabelPosition4.Cross:
			drawAfter = true;
			drawBefore = true;
			break;
		// Inside draws to the right by default and reversed moves it left. A set oyp on the child
		// swaps the side again, so reversed with oyp ends on the right.
		case LabelPosition4.Inside:
			drawAfter = true;
			if (reversed)
			{
				drawAfter = false;
				drawBefore = true;
			}
			if (child.oyp)
			{
				if (reversed)
				{
					drawAfter = true;
					drawBefore = false;
				}
				else
				{
					drawAfter = false;
					drawBefore = true;
				}
			}
			break;
		// Outside mirrors Inside: left by default, right when reversed, and oyp swaps the result
		// back.
		case LabelPosition4.Outside:
			drawBefore = true;
			if (reversed)
			{
				drawBefore = false;
				drawAfter = true;
			}
			if (child.oyp)
			{
				if (reversed)
				{
					drawAfter = false;
					drawBefore = true;
				}
				else
				{
					drawAfter = true;
					drawBefore = false;
				}
			}
			break;
		}
		// Both segments have length ozu() and the same y, so Cross draws one continuous segment
		// centered on x.
		if (drawAfter)
		{
			PenFactory.ycb(context, x, y, x + range.ozu(), y, range.ozj());
		}
		if (drawBefore)
		{
			PenFactory.ycb(context, x - range.ozu(), y, x, y, range.ozj());
		}
	}

	private static void PaintRows(RenderContext context, ValueRange range, bool reversed, float x, Rectangle bounds)
	{
		ArrayList values = range.oym;
		ChartModel2 model = range.ozg();
		PenFactory.ycb(context, x, bounds.Y, x, bounds.Bottom, range.ozj());
		float left = 0f;
		float gap = range.ozm().hmn();
		TextAlignment alignment = TextAlignment.Right;
		// oyn picks the label column. 1 puts it left of the plot, gap pixels beyond the label
		// width oyg; 2 puts it right of the plot; 3 puts it beside the axis line on the side that
		// reversed selects. With 0, left stays 0 and labels are skipped below.
		if (range.oyn == 1)
		{
			left = bounds.X - range.oyg - gap;
		}
		else if (range.oyn == 2)
		{
			left = bounds.Right + gap;
			alignment = TextAlignment.Left;
		}
		else if (range.oyn == 3)
		{
			if (!reversed)
			{
				left = x - gap - range.oyg;
			}
			else
			{
				left = x + gap;
				alignment = TextAlignment.Left;
			}
		}
		TextStyle style = range.ozm();
		ArrayList items;
		ArrayList[] groups;
		bool useItems;
		if (range.ozh() != 0)
		{
			items = model.ahbx().arxr();
			groups = model.ahbx().arxu();
			useItems = model.ahbx().arxl;
		}
		else
		{
			items = model.ahbx().arxp();
			groups = model.ahbx().arxt();
			useItems = model.ahbx().arxk;
		}
		bool hasItems = false;
		// Item overrides apply only when the chosen list is nonempty and either the style flag is
		// set or group arrays exist.
		if (style.__n4e07408562bedb8b60ce05c1() && items.Count > 0)
		{
			hasItems = true;
		}
		if (groups != null && groups.Length > 0 && items.Count > 0)
		{
			hasItems = true;
		}
		int first = (int)range.__nb17ef6d19c7a5b1ee83b907c();
		int last = (int)range.__nf5ca38f748a1d6eaf726b8a4();
		ScaleInfo scale = range.__nd4735e3a265e16eee03f5971();
		int count;
		// When either flag holds, one extra unit is reserved so labels can sit centered in a slot.
		// Otherwise a zero count is raised to 1 so the division below stays finite.
		if (model.__n4a44dc15364204a80fe80e90().__n5feceb66ffc86f38d952786c() || model.__ne29c9c180c6279b0b02abd6a())
		{
			count = CountYearsBetween(scale, first, last, range.ozg().__n7a61b53701befdae0eeeffae()) + 1;
		}
		else
		{
			count = CountYearsBetween(scale, first, last, range.ozg().__n7a61b53701befdae0eeeffae());
			if (count == 0)
			{
				count = 1;
			}
		}
		// Pixels per unit: a height of 200 over a count of 4 gives 50.
		double unit = (double)bounds.Height / (double)count;
		float tickY = range.__n44cb730c420480a0477b505a() ? bounds.Y : bounds.Y + bounds.Height;
		for (int index = 0; index < values.Count; index++)
		{
			int value = int.Parse(values[index].ToString());
			// offset is measured from value to last in units. With unit 50 and offset 2, the label
			// sits 100 pixels from the starting edge, or 125 when centered.
			int offset = CountYearsBetween(scale, value, last, range.ozg().__n7a61b53701befdae0eeeffae());
			float labelOffset = (float)(unit * offset);
			// step is the pixel distance from value to value plus one major interval. tickY adds
			// these up from the starting edge instead of computing each position from value.
			float step = (float)(unit * CountYearsBetween(scale, AddDateUnits(range.__nd4735e3a265e16eee03f5971(), range.__ne629fa6598d732768f7c726b(), (int)range.__n8527a891e224136950ff32ca(), value, range.ozg().__n7a61b53701befdae0eeeffae()), value, range.ozg().__n7a61b53701befdae0eeeffae()));
			if (range.__n5feceb66ffc86f38d952786c() || model.__ne29c9c180c6279b0b02abd6a())
			{
				labelOffset += (float)(unit / 2d);
			}
			float labelY;
			if (range.__n44cb730c420480a0477b505a())
			{
				tickY += step;
				labelY = bounds.Y + labelOffset;
			}
			else
			{
				tickY -= step;
				labelY = bounds.Y + bounds.Height - labelOffset;
			}
			// Shifting by half the label height oyh centers the label box on its position.
			labelY -= range.oyh / 2f;
			if (range.oyn != 0 && index % range.__n535fa30d7e25dd8a49f15367() == 0)
			{
				Color color = style.__n6b86b273ff34fce19d6b804e();
				string text = FormatCellText(range, values[index]);
				color = TextFormatter.bbif(values[index], style.__nd4735e3a265e16eee03f5971(), color);
				// The first item whose converted key equals the value replaces the text and
				// recolors it with the item's format.
				if (hasItems && useItems)
				{
					foreach (SeriesItem item in items)
					{
						if (ChartLayoutHelper.ConvertToInt(item.__n5feceb66ffc86f38d952786c(), model.__n7a61b53701befdae0eeeffae()) != Convert.ToInt32(values[index]))
						{
							continue;
						}
						string format = item.__nd4735e3a265e16eee03f5971();
						bool isBold = item.__n6b86b273ff34fce19d6b804e();
						text = TextFormatter.bbif(range.ozg().__n3d914f9348c9cc0ff8a79716(), values[index], format, isBold);
						color = TextFormatter.bbif(values[index], format, color);
						break;
					}
				}
				RectangleF rectangleF = new RectangleF(left, labelY, range.oyg, range.oyh);
				DrawRotatedString(context, Rectangle.Round(rectangleF), text, style.__nef2d127de37b942baad06145(), style.__n5feceb66ffc86f38d952786c(), color, alignment, TextAlignment.Center);
			}
			// Major ticks are drawn only for every N-th value and only while the accumulated tickY
			// stays inside the plot.
			if (index % range.__nb7a56873cd771f2c446d369b() == 0 && tickY >= bounds.Y && tickY <= bounds.Y + bounds.Height)
			{
				LayoutSegments(context, range, reversed, x, tickY);
			}
		}
		float minorY = range.__n44cb730c420480a0477b505a() ? bounds.Y : bounds.Y + bounds.Height;
		int previous = last;
		// The minor pass walks from last by the minor interval and tracks the next major position,
		// so major spots are not drawn again as minor ones.
		int nextMajor = AddDateUnits(range.__nd4735e3a265e16eee03f5971(), range.__ne629fa6598d732768f7c726b(), (int)range.__n8527a891e224136950ff32ca(), last, range.ozg().__n7a61b53701befdae0eeeffae());
		do
		{
			bool isMinor = true;
			int current = AddDateUnits(range.__nd4735e3a265e16eee03f5971(), range.__n9400f1b21cb527d7fa3d3eab(), (int)range.__n4ec9599fc203d176a301536c(), previous, range.ozg().__n7a61b53701befdae0eeeffae());
			if (current == nextMajor)
			{
				isMinor = false;
				nextMajor = AddDateUnits(range.__nd4735e3a265e16eee03f5971(), range.__ne629fa6598d732768f7c726b(), (int)range.__n8527a891e224136950ff32ca(), nextMajor, range.ozg().__n7a61b53701befdae0eeeffae());
			}
			// When the minor walk passes the major target, the target moves ahead one interval so
			// later comparisons stay in front.
			if (current >= nextMajor)
			{
				nextMajor = AddDateUnits(range.__nd4735e3a265e16eee03f5971(), range.__ne629fa6598d732768f7c726b(), (int)range.__n8527a891e224136950ff32ca(), nextMajor, range.ozg().__n7a61b53701befdae0eeeffae());
			}
			float minorStep = (float)(unit * CountYearsBetween(scale, current, previous, range.ozg().__n7a61b53701befdae0eeeffae()));
			// A zero step would never move minorY out of bounds, so the loop stops here instead.
			if (minorStep == 0f)
			{
				break;
			}
			if (range.__n44cb730c420480a0477b505a())
			{
				minorY += minorStep;
			}
			else
			{
				minorY -= minorStep;
			}
			if (isMinor && minorY >= bounds.Y && minorY <= bounds.Y + bounds.Height)
			{
				PaintRowBand(context, range, reversed, x, minorY, bounds);
			}
			previous = current;
		}
		while (minorY >= bounds.Y && minorY <= bounds.Y + bounds.Height);
	}
}
