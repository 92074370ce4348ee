/*
 * Draws one vertical value axis inside a rectangle, with its labels, leader marks and tick marks.
 * LayoutSegmentCells draws the axis line at x and splits the height of bounds into equal cells
 * from the unit count between the axis minimum and maximum. It places a label for each entry of
 * axis.pcl and calls DrawLabelLeader at every nth position. It then steps along the axis and calls
 * LayoutSegment to draw the ticks. LayoutSegment uses the layout mode, the aSub flag and
 * subject.pco to draw a right tick, a left tick, both or none. One axis flag decides whether
 * positions grow downward from bounds.Y or upward from the bottom edge.
 */
using System;
using System.Collections;
using System.Drawing;
internal partial struct LabelLayout3
{
	/// <summary>
	/// Draws the short horizontal tick at (x, y); bounds is not read here.
	/// </summary>
	private static void LayoutSegment(RenderContext2 context, ValueAxis axis, bool aSub, float x, float y, System.Drawing.Rectangle bounds) {
		ValueAxis subject = SelectSubject(axis);
		bool drawRight = false;
		bool drawLeft = false;
		LayoutMode mode = axis.__n4523540f1504cd17100c4835();
		// Cross draws on both sides and None draws nothing. Inside draws to the right unless aSub
		// is set, and subject.pco swaps the side. Outside is the mirror of Inside. For example,
		// Inside with aSub and pco both true ends with only a right tick. Any mode not listed
		// draws nothing.
		switch (mode) {
			case LayoutMode.Cross:
				drawRight = true;
				drawLeft = true;
				break;
			case LayoutMode.Inside:
				drawRight = true;
				if (aSub) {
					drawRight = false;
					drawLeft = true;
				}
				if (subject.pco) {
					if (aSub) {
						drawRight = true;
						drawLeft = false;
					} else {
						drawRight = false;
						drawLeft = true;
					}
				}
				break;
			case LayoutMode.None:
				break;
			case LayoutMode.Outside:
				drawLeft = true;
				if (aSub) {
					drawLeft = false;
					drawRight = true;
				}
				if (subject.pco) {
					if (aSub) {
						drawRight = false;
						drawLeft = true;
					} else {
						drawRight = true;
						drawLeft = false;
					}
				}
				break;
		}
		// Both sides use this one length, so a two-sided tick spans twice it, centred on x.
		float tickLength = ScaleTo28Percent(axis.pdf().__n5feceb66ffc86f38d952786c().Size);
		if (drawRight) {
			LineDrawer.amil(context, x, y, x + tickLength, y, axis.pdc());
		}
		if (drawLeft) {
			LineDrawer.amil(context, x - tickLength, y, x, y, axis.pdc());
		}
	}

	private static void LayoutSegmentCells(RenderContext2 context, ValueAxis axis, bool aSub, float x, System.Drawing.Rectangle bounds) {
		ArrayList values = axis.pcl;
		ChartModel2 source = axis.pda();
		// The axis line always covers the full height of bounds, whatever the value range.
		LineDrawer.amil(context, x, bounds.Y, x, bounds.Bottom, axis.pdc());
		float labelX = 0f;
		float tabSize = axis.pdf().rdo();
		Alignment alignment = Alignment.Right;
		// pcm chooses the label column: 1 puts labels left of bounds by the label width pcf plus
		// the tab, 2 puts them right of bounds and left-aligned, 3 puts them beside x, on the
		// right when aSub is set; for 0 the label block below is skipped.
		if (axis.pcm == 1) {
			labelX = bounds.X - axis.pcf - tabSize;
		} else if (axis.pcm == 2) {
			labelX = bounds.Right + tabSize;
			alignment = Alignment.Left;
		} else if (axis.pcm == 3) {
			if (aSub) {
				labelX = x + tabSize;
				alignment = Alignment.Left;
			} else {
				labelX = x - tabSize - axis.pcf;
			}
		}

		TextFormat textFormat = axis.pdf();
		ArrayList arrayList;
		ArrayList[] arrayListArray;
		bool useItems = false;
		// pdb() chooses which of two sets of item list, list array and flag from cxp() applies; 0
		// selects the first set.
		if (axis.pdb() == 0) {
			arrayList = source.cxp().atjh();
			arrayListArray = source.cxp().atjl();
			useItems = source.cxp().atjc;
		} else {
			arrayList = source.cxp().atjj();
			arrayListArray = source.cxp().atjm();
			useItems = source.cxp().atjd;
		}
		// hasItems needs a non-empty arrayList together with either the format flag or a non-empty
		// arrayListArray.
		bool hasItems = false;
		if (textFormat.__n4e07408562bedb8b60ce05c1() && arrayList.Count > 0) {
			hasItems = true;
		}
		if (arrayListArray != null && arrayListArray.Length > 0 && arrayList.Count > 0) {
			hasItems = true;
		}

		int cellCount = 0;
		int maxValue = (int)axis.__nb17ef6d19c7a5b1ee83b907c();
		int minValue = (int)axis.__nf5ca38f748a1d6eaf726b8a4();
		SeriesRange unitType = axis.__n4523540f1504cd17100c4835();
		// In this case the unit count gains one extra cell; otherwise a count of zero is raised to
		// 1 so the division below never divides by zero. For example, 4 units give 5 cells, and a
		// height of 200 then gives 40 per cell.
		if (source.cxj().__n5feceb66ffc86f38d952786c() || source.__n624b60c58c9d8bfb6ff1886c()) {
			cellCount = CountUnits(unitType, maxValue, minValue, axis.pda().__n9f14025af0065b30e47e23eb()) + 1;
		} else {
			cellCount = CountUnits(unitType, maxValue, minValue, axis.pda().__n9f14025af0065b30e47e23eb());
			if (cellCount == 0) {
				cellCount = 1;
			}
		}

		double cellHeight = (double)bounds.Height / (double)cellCount;
		float cellSpan = 0f;
		float labelY = 0f;
		float tickY = 0f;
		if (axis.__n2c624232cdd221771294dfbb()) {
			tickY = bounds.Y;
		} else {
			tickY = bounds.Y + bounds.Height;
		}

		for (int index = 0; index < values.Count; index++) {
			// Each value is parsed from its string form, so every entry of pcl must print as an
			// integer.
			int value = int.Parse(axis.pcl[index].ToString());
			int offset = CountUnits(unitType, value, minValue, axis.pda().__n9f14025af0065b30e47e23eb());
			// offset counts units from the minimum; an offset of 3 with 40-pixel cells puts the
			// label 120 pixels from the starting edge.
			float labelOffset = (float)(cellHeight * offset);
			cellSpan = (float)(cellHeight * CountUnits(unitType, NextValue(axis.__n4523540f1504cd17100c4835(), axis.__ne629fa6598d732768f7c726b(), (int)axis.__n8527a891e224136950ff32ca(), value, axis.pda().__n9f14025af0065b30e47e23eb()), value, axis.pda().__n9f14025af0065b30e47e23eb()));
			if (axis.__n5feceb66ffc86f38d952786c() || source.__n624b60c58c9d8bfb6ff1886c()) {
				// Moves the label half a cell further so it sits in the middle of its cell.
				labelOffset += (float)(cellHeight / 2d);
			}
			// tickY advances by the span from this value to its next step value, so leaders follow
			// the step sequence and not the label offset.
			if (axis.__n2c624232cdd221771294dfbb()) {
				tickY += cellSpan;
				labelY = bounds.Y + labelOffset;
			} else {
				tickY -= cellSpan;
				labelY = bounds.Y + bounds.Height - labelOffset;
			}
			// Subtracting half the label height pcg centres the text vertically on labelY.
			labelY -= axis.pcg / 2f;

			if (axis.pcm != 0 && index % axis.__n535fa30d7e25dd8a49f15367() == 0) {
				string text = "";
				System.Drawing.Color color = textFormat.__n6b86b273ff34fce19d6b804e();
				if (hasItems && useItems) {
					string format = "";
					bool linked = false;
					text = FormatLabel(axis, axis.pcl[index]);
					color = TextFormatter2.bavo(axis.pcl[index], textFormat.__nd4735e3a265e16eee03f5971(), color);
					// The first item whose converted key equals the value replaces the text and
					// colour using its own format; with no match, the default formatting above
					// stays.
					foreach (LabelItem item in arrayList) {
						if (ListHelper.vdo(item.__n5feceb66ffc86f38d952786c(), source.__n9f14025af0065b30e47e23eb()) == System.Convert.ToInt32(axis.pcl[index])) {
							format = item.__nd4735e3a265e16eee03f5971();
							linked = item.__n6b86b273ff34fce19d6b804e();
							text = TextFormatter2.bavo(axis.pcl[index], format, linked);
							color = TextFormatter2.bavo(axis.pcl[index], format, color);
							break;
						}
					}
				} else {
					text = FormatLabel(axis, axis.pcl[index]);
					color = TextFormatter2.bavo(axis.pcl[index], textFormat.__nd4735e3a265e16eee03f5971(), color);
				}
				System.Drawing.RectangleF rect = new System.Drawing.RectangleF(labelX, labelY, axis.pcf, axis.pcg);
				DrawRotatedText(context, System.Drawing.Rectangle.Round(rect), text, textFormat.__nef2d127de37b942baad06145(), textFormat.__n5feceb66ffc86f38d952786c(), color, alignment, Alignment.Center);
			}

			// Leaders are drawn only on every nth index, and only while tickY is still inside
			// bounds.
			if (index % axis.__nb7a56873cd771f2c446d369b() == 0 && tickY >= bounds.Y && tickY <= bounds.Y + bounds.Height) {
				DrawLabelLeader(context, axis, aSub, x, tickY);
			}
		}

		float position;
		if (axis.__n2c624232cdd221771294dfbb()) {
			position = bounds.Y;
		} else {
			position = bounds.Y + bounds.Height;
		}
		// previousValue walks up from the minimum with one step rule, while nextValue follows a
		// second step rule; where the two land on the same value, no tick is drawn there and
		// nextValue moves on.
		int previousValue = minValue;
		int nextValue = NextValue(axis.__n4523540f1504cd17100c4835(), axis.__ne629fa6598d732768f7c726b(), (int)axis.__n8527a891e224136950ff32ca(), minValue, axis.pda().__n9f14025af0065b30e47e23eb());
		// This loop runs at least once and stops after the first step that leaves bounds; a step
		// of zero units would keep position still, so it ends the loop at once.
		do {
			bool drawTick = true;
			int currentValue = NextValue(axis.__n4523540f1504cd17100c4835(), axis.__n9400f1b21cb527d7fa3d3eab(), (int)axis.__n4ec9599fc203d176a301536c(), previousValue, axis.pda().__n9f14025af0065b30e47e23eb());
			if (currentValue == nextValue) {
				drawTick = false;
				nextValue = NextValue(axis.__n4523540f1504cd17100c4835(), axis.__ne629fa6598d732768f7c726b(), (int)axis.__n8527a891e224136950ff32ca(), nextValue, axis.pda().__n9f14025af0065b30e47e23eb());
			}
			// Advances nextValue one more step once currentValue has reached or passed it.
			if (currentValue >= nextValue) {
				nextValue = NextValue(axis.__n4523540f1504cd17100c4835(), axis.__ne629fa6598d732768f7c726b(), (int)axis.__n8527a891e224136950ff32ca(), nextValue, axis.pda().__n9f14025af0065b30e47e23eb());
			}
			float step = (float)(cellHeight * CountUnits(unitType, currentValue, previousValue, axis.pda().__n9f14025af0065b30e47e23eb()));
			if (step == 0f) {
				break;
			}
			if (axis.__n2c624232cdd221771294dfbb()) {
				position += step;
			} else {
				position -= step;
			}
			// Ticks are drawn only at positions inside bounds.
			if (drawTick && position >= bounds.Y && position <= bounds.Y + bounds.Height) {
				LayoutSegment(context, axis, aSub, x, position, bounds);
			}
			previousValue = currentValue;
		} while (position >= bounds.Y && position <= bounds.Y + bounds.Height);
	}
}
