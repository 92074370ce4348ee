/*
 * Fits date-axis labels into a rectangle by measuring one formatted label, counting how many date
 * units the axis range spans, and then choosing a coarser step and unit, a steeper label angle, or
 * both. The method takes one of three paths based on two axis flags. When both flags are set, the
 * step is derived from the base unit. When only the first is set, the axis's own unit and step act
 * as a floor. When neither is set, only the label angle may change. All results go back to the
 * axis through calls on axis and its label object, and nothing is returned.
 */
using System;
using System.Drawing;

internal partial class AxisTickCalculator
{
	/// <summary>
	/// vertical picks the height of bounds as the room along the axis instead of its width;
	/// keepRotation forbids any change to the label angle.
	/// </summary>
	private static void AdjustDateAxisUnits(RenderContext2 context, ChartSeries2 axis, Rectangle bounds, TokenKind kind, bool vertical, bool keepRotation)
	{
		ChartModel4 model = axis.pab();
		float spacing = 0f;
		// Only the label for the range minimum is formatted and measured, and its size stands in
		// for every label on the axis.
		string text = ChartRenderer4.FormatCellValue(axis, (object)axis.__nb17ef6d19c7a5b1ee83b907c());
		SizeF area = new SizeF(bounds.Width, bounds.Height);
		bool rotatable = axis.pah().__n7902699be42c8a8e46fbbb45();
		Size labelSize = TextMeasurer.msz(model.__n5feceb66ffc86f38d952786c(), text, 0, axis.pah().__n5feceb66ffc86f38d952786c(), area, TextAlignment.Center, TextAlignment.Center);
		float available;
		float labelExtent;
		if (vertical)
		{
			available = bounds.Height;
			labelExtent = labelSize.Height;
		}
		else
		{
			available = bounds.Width;
			// When rotatable is true, the width is used whatever angle is stored; otherwise the
			// width is used only at 0 degrees.
			if (rotatable || axis.pah().__nef2d127de37b942baad06145() == 0.0)
			{
				labelExtent = labelSize.Width;
			}
			else if (axis.pah().__nef2d127de37b942baad06145() == 90.0 || axis.pah().__nef2d127de37b942baad06145() == -90.0)
			{
				labelExtent = labelSize.Height;
			}
			else
			{
				// For other angles the footprint along the axis is height divided by sin(angle): a
				// 14-pixel-high label at 45 degrees takes about 19.8 pixels. A 0 angle never
				// reaches this line, so the sine is never zero here.
				labelExtent = (float)(labelSize.Height / Math.Sin(Math.Abs(axis.pah().__nef2d127de37b942baad06145()) * Math.PI / 180.0));
			}
		}
		// Both range ends are truncated to int before the date difference is taken.
		int minimum = (int)axis.__nb17ef6d19c7a5b1ee83b907c();
		int maximum = (int)axis.__nf5ca38f748a1d6eaf726b8a4();
		AxisScale2 baseUnit = axis.__nd4735e3a265e16eee03f5971();
		int count;
		// When either flag is set, both ends carry a label, so a difference of 9 gives 10 labels.
		// Otherwise count is the bare difference, raised to 1 so that an empty range still
		// reserves room for one label.
		if (axis.__n5feceb66ffc86f38d952786c() || model.__ne29c9c180c6279b0b02abd6a())
		{
			count = ChartRenderer4.GetDateDifference(baseUnit, minimum, maximum, axis.pab().__n7a61b53701befdae0eeeffae()) + 1;
		}
		else
		{
			count = ChartRenderer4.GetDateDifference(baseUnit, minimum, maximum, axis.pab().__n7a61b53701befdae0eeeffae());
			if (count == 0)
			{
				count = 1;
			}
		}
		if (axis.__n35135aaa6cc23891b40cb3f3() && axis.__n624b60c58c9d8bfb6ff1886c())
		{
			while (true)
			{
				// The test is a strict less-than, so labels that exactly fill the axis do not
				// count as fitting. When they fit, a step of 1 in the base unit is written and the
				// method ends.
				if (count * (labelExtent + spacing) < available)
				{
					axis.ozw(1.0);
					axis.paa(1.0);
					axis.pad(axis.__nd4735e3a265e16eee03f5971());
					axis.ozw(axis.__nd4735e3a265e16eee03f5971());
					return;
				}
				// Only a rotatable label still at 0 degrees gets one retry at 45 degrees; every
				// other state leaves the loop, so it runs at most twice.
				if (!rotatable || keepRotation || axis.pah().__nef2d127de37b942baad06145() != 0.0)
				{
					break;
				}
				axis.pah().__n5feceb66ffc86f38d952786c(45);
				labelExtent = (float)(labelSize.Height / Math.Sin(Math.Abs(axis.pah().__nef2d127de37b942baad06145()) * Math.PI / 180.0));
			}
			// A label that failed at 45 degrees moves to 90, where its footprint is just its
			// height.
			if (rotatable && !keepRotation && axis.pah().__nef2d127de37b942baad06145() == 45.0)
			{
				axis.pah().__n5feceb66ffc86f38d952786c(90);
				labelExtent = labelSize.Height;
			}
			// Doubling the footprint of any rotated label halves the number of labels counted per
			// area.
			if (rotatable && !keepRotation && axis.pah().__nef2d127de37b942baad06145() > 0.0)
			{
				labelExtent *= 2f;
			}
			// This can be 0 when one label is wider than the whole axis, so it is raised to 1
			// before the modulo and division below.
			int labelsPerArea = (int)(available / (labelExtent + spacing));
			if (labelsPerArea == 0)
			{
				labelsPerArea = 1;
			}
			// This is rounded-up division, so that showing every step-th label keeps all of them
			// inside the area: count 25 with 10 labels per area gives step 3.
			int step = (count % labelsPerArea != 0) ? (count / labelsPerArea + 1) : (count / labelsPerArea);
			// Day steps snap to 1 or 2 days, then a week, two weeks, one month, whole months or
			// whole years. For example, step 5 becomes 7 days, step 40 becomes 2 months (40/30
			// rounded up), and step 400 becomes 2 years.
			if (axis.__nd4735e3a265e16eee03f5971() == AxisScale2.Days)
			{
				if (step <= 2)
				{
					axis.ozw((double)step);
					axis.paa(1.0);
					axis.pad(axis.__nd4735e3a265e16eee03f5971());
					axis.ozw(axis.__nd4735e3a265e16eee03f5971());
					return;
				}
				if (step <= 7)
				{
					axis.ozw(7.0);
					axis.paa(1.0);
					axis.pad(axis.__nd4735e3a265e16eee03f5971());
					axis.ozw(axis.__nd4735e3a265e16eee03f5971());
					return;
				}
				if (step <= 14)
				{
					axis.ozw(14.0);
					axis.paa(7.0);
					axis.pad(axis.__nd4735e3a265e16eee03f5971());
					axis.ozw(axis.__nd4735e3a265e16eee03f5971());
					return;
				}
				if (step <= 30)
				{
					axis.ozw(1.0);
					axis.paa(1.0);
					axis.pad(AxisScale2.Months);
					axis.ozw(AxisScale2.Months);
					return;
				}
				if (step <= 360)
				{
					axis.ozw((double)((step % 30 == 0) ? (step / 30) : (step / 30 + 1)));
					// The second value is half the value read back after the step is written,
					// truncated but never below 1: 6 gives 3, 3 gives 1, and 1 gives 0, which is
					// raised to 1.
					axis.paa((int)(axis.__n8527a891e224136950ff32ca() / 2.0) == 0 ? 1.0 : (int)(axis.__n8527a891e224136950ff32ca() / 2.0));
					axis.pad(AxisScale2.Months);
					axis.ozw(AxisScale2.Months);
					return;
				}
				axis.ozw((double)((step % 360 == 0) ? (step / 360) : (step / 360 + 1)));
				axis.paa((int)(axis.__n8527a891e224136950ff32ca() / 2.0) == 0 ? 1.0 : (int)(axis.__n8527a891e224136950ff32ca() / 2.0));
				axis.pad(AxisScale2.Years);
				axis.ozw(AxisScale2.Years);
				return;
			}
			// A month step below 12 is kept as it is; otherwise it becomes whole years rounded up,
			// so 13 months gives 2 years.
			if (axis.__nd4735e3a265e16eee03f5971() == AxisScale2.Months)
			{
				if (step < 12)
				{
					axis.ozw((double)step);
					axis.paa((int)(axis.__n8527a891e224136950ff32ca() / 2.0) == 0 ? 1.0 : (int)(axis.__n8527a891e224136950ff32ca() / 2.0));
					axis.pad(AxisScale2.Months);
					axis.ozw(AxisScale2.Months);
					return;
				}
				axis.ozw((double)((step % 12 == 0) ? (step / 12) : (step / 12 + 1)));
				axis.paa((int)(axis.__n8527a891e224136950ff32ca() / 2.0) == 0 ? 1.0 : (int)(axis.__n8527a891e224136950ff32ca() / 2.0));
				axis.pad(AxisScale2.Years);
				axis.ozw(AxisScale2.Years);
				return;
			}
			// Any other base unit writes the step directly in years.
			axis.ozw((double)step);
			axis.paa((int)(axis.__n8527a891e224136950ff32ca() / 2.0) == 0 ? 1.0 : (int)(axis.__n8527a891e224136950ff32ca() / 2.0));
			axis.pad(AxisScale2.Years);
			axis.ozw(AxisScale2.Years);
			return;
		}
		if (axis.__n35135aaa6cc23891b40cb3f3())
		{
			// The range is measured in the axis's own unit, divided by its own step, and passed
			// through MathHelper.ayjn before the endpoint rule is applied.
			int intervals = MathHelper.ayjn((float)(ChartRenderer4.CalculateDateInterval(axis.__n9400f1b21cb527d7fa3d3eab(), minimum, maximum, axis.pab().__n7a61b53701befdae0eeeffae()) / axis.__n4ec9599fc203d176a301536c()));
			if (axis.__n5feceb66ffc86f38d952786c() || model.__ne29c9c180c6279b0b02abd6a())
			{
				count = intervals + 1;
			}
			else
			{
				count = intervals;
				if (count == 0)
				{
					count = 1;
				}
			}
			while (true)
			{
				// When everything fits, the axis keeps its own unit and step unchanged.
				if (count * (labelExtent + spacing) < available)
				{
					axis.pad(axis.__n9400f1b21cb527d7fa3d3eab());
					axis.ozw(axis.__n4ec9599fc203d176a301536c());
					return;
				}
				if (!rotatable || keepRotation || axis.pah().__nef2d127de37b942baad06145() != 0.0)
				{
					break;
				}
				axis.pah().__n5feceb66ffc86f38d952786c(45);
				labelExtent = (float)(labelSize.Height / Math.Sin(Math.Abs(axis.pah().__nef2d127de37b942baad06145()) * Math.PI / 180.0));
			}
			if (rotatable && !keepRotation && axis.pah().__nef2d127de37b942baad06145() == 45.0)
			{
				axis.pah().__n5feceb66ffc86f38d952786c(90);
				labelExtent = labelSize.Height;
			}
			if (rotatable && !keepRotation && axis.pah().__nef2d127de37b942baad06145() > 0.0)
			{
				labelExtent *= 2f;
			}
			int labelsPerArea = (int)(available / (labelExtent + spacing));
			if (labelsPerArea == 0)
			{
				labelsPerArea = 1;
			}
			int step = (count % labelsPerArea != 0) ? (count / labelsPerArea + 1) : (count / labelsPerArea);
			if (axis.__nd4735e3a265e16eee03f5971() == AxisScale2.Days)
			{
				if (step <= 2)
				{
					// The enum values are compared, so an own unit ordered above Days wins,
					// together with its own step.
					if (axis.__n9400f1b21cb527d7fa3d3eab() > axis.__nd4735e3a265e16eee03f5971())
					{
						axis.pad(axis.__n9400f1b21cb527d7fa3d3eab());
						axis.ozw(axis.__n4ec9599fc203d176a301536c());
						return;
					}
					axis.pad(axis.__nd4735e3a265e16eee03f5971());
					axis.ozw((double)step);
					// When the value read back is below the axis's own step, that step replaces
					// it.
					if (axis.__n8527a891e224136950ff32ca() < axis.__n4ec9599fc203d176a301536c())
					{
						axis.ozw(axis.__n4ec9599fc203d176a301536c());
					}
					return;
				}
				if (step <= 7)
				{
					if (axis.__n9400f1b21cb527d7fa3d3eab() > axis.__nd4735e3a265e16eee03f5971())
					{
						axis.pad(axis.__n9400f1b21cb527d7fa3d3eab());
						axis.ozw(axis.__n4ec9599fc203d176a301536c());
						return;
					}
					axis.pad(axis.__nd4735e3a265e16eee03f5971());
					axis.ozw(7.0);
					if (axis.__n8527a891e224136950ff32ca() < axis.__n4ec9599fc203d176a301536c())
					{
						axis.ozw(axis.__n4ec9599fc203d176a301536c());
					}
					return;
				}
				if (step <= 14)
				{
					if (axis.__n9400f1b21cb527d7fa3d3eab() > axis.__nd4735e3a265e16eee03f5971())
					{
						axis.pad(axis.__n9400f1b21cb527d7fa3d3eab());
						axis.ozw(axis.__n4ec9599fc203d176a301536c());
						return;
					}
					axis.pad(axis.__nd4735e3a265e16eee03f5971());
					axis.ozw(14.0);
					if (axis.__n8527a891e224136950ff32ca() < axis.__n4ec9599fc203d176a301536c())
					{
						axis.ozw(axis.__n4ec9599fc203d176a301536c());
					}
					return;
				}
				if (step <= 30)
				{
					// From 30 days upward, only an own unit of Years overrides the snapped unit.
					if (axis.__n9400f1b21cb527d7fa3d3eab() == AxisScale2.Years)
					{
						axis.pad(axis.__n9400f1b21cb527d7fa3d3eab());
						axis.ozw(axis.__n4ec9599fc203d176a301536c());
						return;
					}
					axis.pad(AxisScale2.Months);
					axis.ozw(1.0);
					// Here the own step acts as a floor only when the own unit is Months.
					if (axis.__n8527a891e224136950ff32ca() < axis.__n4ec9599fc203d176a301536c() && axis.__n9400f1b21cb527d7fa3d3eab() == AxisScale2.Months)
					{
						axis.ozw(axis.__n4ec9599fc203d176a301536c());
					}
					return;
				}
				if (step <= 360)
				{
					if (axis.__n9400f1b21cb527d7fa3d3eab() == AxisScale2.Years)
					{
						axis.pad(axis.__n9400f1b21cb527d7fa3d3eab());
						axis.ozw(axis.__n4ec9599fc203d176a301536c());
						return;
					}
					axis.pad(AxisScale2.Months);
					axis.ozw((double)((step % 30 == 0) ? (step / 30) : (step / 30 + 1)));
					if (axis.__n8527a891e224136950ff32ca() < axis.__n4ec9599fc203d176a301536c() && axis.__n9400f1b21cb527d7fa3d3eab() == AxisScale2.Months)
					{
						axis.ozw(axis.__n4ec9599fc203d176a301536c());
					}
					return;
				}
				// At this size the step is converted to years, and the own step acts as a floor
				// only when the own unit is Years.
				axis.ozw((double)((step % 360 == 0) ? (step / 360) : (step / 360 + 1)));
				axis.pad(AxisScale2.Years);
				if (axis.__n8527a891e224136950ff32ca() < axis.__n4ec9599fc203d176a301536c() && axis.__n9400f1b21cb527d7fa3d3eab() == AxisScale2.Years)
				{
					axis.ozw(axis.__n4ec9599fc203d176a301536c());
				}
				return;
			}
			if (axis.__nd4735e3a265e16eee03f5971() == AxisScale2.Months)
			{
				if (step < 12)
				{
					// Below 12 months, an own unit of Months acts as a floor on the step; any
					// other own unit writes the own step in years.
					if (axis.__n9400f1b21cb527d7fa3d3eab() == AxisScale2.Months)
					{
						if (axis.__n4ec9599fc203d176a301536c() <= step)
						{
							axis.ozw((double)step);
						}
						else
						{
							axis.ozw(axis.__n4ec9599fc203d176a301536c());
						}
						axis.pad(AxisScale2.Months);
						return;
					}
					axis.ozw(axis.__n4ec9599fc203d176a301536c());
					axis.pad(AxisScale2.Years);
					return;
				}
				// Months are converted to years, rounded up: 18 gives 2.
				step = (step % 12 == 0) ? (step / 12) : (step / 12 + 1);
				// When the own unit is Months, the year count is written as it is; otherwise the
				// larger of it and the own step is written.
				if (axis.__n9400f1b21cb527d7fa3d3eab() == AxisScale2.Months || axis.__n4ec9599fc203d176a301536c() <= step)
				{
					axis.ozw((double)step);
				}
				else
				{
					axis.ozw(axis.__n4ec9599fc203d176a301536c());
				}
				axis.pad(AxisScale2.Years);
				return;
			}
			// For other base units, the larger of the own step and the computed step is written,
			// in years.
			if (axis.__n4ec9599fc203d176a301536c() <= step)
			{
				axis.ozw((double)step);
			}
			else
			{
				axis.ozw(axis.__n4ec9599fc203d176a301536c());
			}
			axis.pad(AxisScale2.Years);
			return;
		}
		// With only the second flag set, the step is set from __ne629fa6598d732768f7c726b and the
		// halved value is written.
		if (axis.__n624b60c58c9d8bfb6ff1886c())
		{
			axis.paa((int)(axis.__n8527a891e224136950ff32ca() / 2.0) == 0 ? 1.0 : (int)(axis.__n8527a891e224136950ff32ca() / 2.0));
			axis.ozw(axis.__ne629fa6598d732768f7c726b());
		}
		// From here on, only the label angle can change, so the method stops if rotatable is false
		// or keepRotation is set.
		if (!rotatable || keepRotation)
		{
			return;
		}
		// The count is rebuilt from the range in __ne629fa6598d732768f7c726b, divided by the value
		// read from __n8527a891e224136950ff32ca.
		int majorIntervals = MathHelper.ayjn((float)(ChartRenderer4.CalculateDateInterval(axis.__ne629fa6598d732768f7c726b(), minimum, maximum, axis.pab().__n7a61b53701befdae0eeeffae()) / axis.__n8527a891e224136950ff32ca()));
		if (axis.__n5feceb66ffc86f38d952786c() || model.__ne29c9c180c6279b0b02abd6a())
		{
			count = majorIntervals + 1;
		}
		else
		{
			count = majorIntervals;
			if (count == 0)
			{
				count = 1;
			}
		}
		// Unlike the checks above, an exact fit counts as fitting here. While the labels overflow,
		// 0 degrees moves to 45 and is tested again. At 45 the angle is set to 90 and the method
		// returns, and any other angle returns unchanged.
		while (count * (labelExtent + spacing) > available)
		{
			if (axis.pah().__nef2d127de37b942baad06145() == 0.0)
			{
				axis.pah().__n5feceb66ffc86f38d952786c(45);
				labelExtent = (float)(labelSize.Height / Math.Sin(Math.Abs(axis.pah().__nef2d127de37b942baad06145()) * Math.PI / 180.0));
			}
			else
			{
				if (axis.pah().__nef2d127de37b942baad06145() == 45.0)
				{
					axis.pah().__n5feceb66ffc86f38d952786c(90);
				}
				return;
			}
		}
	}
}
