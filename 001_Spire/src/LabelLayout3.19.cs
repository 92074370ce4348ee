/*
 * Draws a vertical axis whose labels and ticks are spaced by counted units, such as a date axis,
 * onto a chart render context. PaintNode works out where the cross axis crosses this one and draws
 * the axis line. When that crossing offset is positive it also draws a second line shifted right
 * by it. It then centres each label in its unit slot and passes the same offset to PaintSpan,
 * which draws major and minor ticks along both lines. PaintBranch draws ticks from a fixed
 * division count instead. Both tick painters take the origin from GeometryHelper2 and, when the
 * offset is positive, repeat their pass once at the shifted X.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct LabelLayout3
{
	/// <summary>
	/// Draws the axis line, the optional second line at the crossing point, every label that passes
	/// the interval filter, and finally the ticks through PaintSpan.
	/// </summary>
	private static void PaintNode(RenderContext2 context, ValueAxis axis)
	{
		ChartModel2 source = axis.GetDataSource();
		AxisScale2 scale = source.GetScale();
		PointF[] origin = GeometryHelper2.GetOrigin(source);
		GeometryHelper2.UpdateBounds(source);
		double span;
		// The span is measured from whichever end of the cross axis is its starting side: the
		// maximum when the cross axis is reversed, otherwise the minimum.
		if (source.GetCrossAxis().IsReversed())
		{
			span = source.GetCrossAxis().GetMaximum() - source.GetCrossAxis().GetCrossValue();
		}
		else
		{
			span = source.GetCrossAxis().GetCrossValue() - source.GetCrossAxis().GetMinimum();
		}
		// Converts the span to pixels across the plot width; for example, cross axis 0 to 100,
		// cross value 25 and width 400 give 25 / 100 * 400 = 100.
		int offset = (int)(span / (source.GetCrossAxis().GetMaximum() - source.GetCrossAxis().GetMinimum()) * scale.GetWidth());
		LineDrawer.DrawLine(context, origin[0].X, origin[0].Y, origin[0].X, origin[0].Y - scale.GetHeight(), axis.GetLineFormat());
		// A zero offset means the crossing point is at the axis start, so the base line already
		// covers it and no second line is drawn.
		if (offset > 0)
		{
			LineDrawer.DrawLine(context, origin[0].X + offset, origin[0].Y, origin[0].X + offset, origin[0].Y - scale.GetHeight(), axis.GetLineFormat());
		}
		// Only labels placed NextTo the axis follow the shifted line; other positions keep the
		// base X.
		if (axis.GetLabelPosition() == Orientation.NextTo)
		{
			origin[0].X += offset;
		}
		ArrayList labels = axis.Labels;
		float labelOffset = axis.GetTextFormat().GetOffset();
		float halfHeight = axis.LabelHeight / 2f;
		Alignment alignment = Alignment.Right;
		// Label boxes end labelOffset pixels left of the line, and their text is right-aligned so
		// it sits against the axis.
		float left = origin[0].X - axis.LabelWidth - labelOffset;
		TextFormat format = axis.GetTextFormat();
		ArrayList items = axis.GetDataSource().GetLabelSource().GetItems();
		int maximum = (int)axis.GetMaximum();
		int minimum = (int)axis.GetMinimum();
		SeriesRange range = axis.GetDateRange();
		// The plot height is split into one slot per counted unit between minimum and maximum,
		// plus one so both ends get a slot.
		int count = CountUnits(range, maximum, minimum, axis.GetDataSource().IsDate1904()) + 1;
		float step = scale.GetHeight() / count;
		for (int index = 0; index < labels.Count; index++)
		{
			// Each label must be the string form of an integer, or int.Parse throws.
			int value = int.Parse(axis.Labels[index].ToString());
			int position = CountUnits(range, value, minimum, axis.GetDataSource().IsDate1904());
			float shift = step * position;
			// Adding half a step centres the label in its slot; for example, count 5 over height
			// 200 gives step 40, and position 2 gives a shift of 80 + 20 = 100.
			shift += step / 2f;
			float top;
			// Reversed axes measure the shift downward from the top; otherwise it is measured
			// upward from the origin.
			if (axis.IsReversed())
			{
				top = origin[0].Y - scale.GetHeight() + shift;
			}
			else
			{
				top = origin[0].Y - shift;
			}
			// The position is worked out before this filter, but labels are drawn only when labels
			// are shown and the index is a multiple of the label interval.
			if (axis.GetLabelPosition() == Orientation.None || index % axis.GetLabelInterval() != 0 || index >= axis.Labels.Count)
			{
				continue;
			}
			string text = "";
			Color color = format.GetColor();
			text = FormatLabel(axis, value);
			color = TextFormatter2.GetValueColor(value, format.GetNumberFormat(), color);
			// With source linking, the first label item whose value maps to the same index
			// supplies the number format and colour; if none matches, the FormatLabel text stays.
			if (format.IsSourceLinked() && source.GetLabelSource().HasItems)
			{
				string numberFormat = "";
				bool linked = false;
				foreach (LabelItem item in items)
				{
					if (ListHelper.ToIndex(item.GetValue(), source.IsDate1904()) == Convert.ToInt32(value))
					{
						numberFormat = item.GetNumberFormat();
						linked = item.IsSourceLinked();
						text = TextFormatter2.FormatValue(value, numberFormat, linked);
						color = TextFormatter2.GetValueColor(value, numberFormat, color);
						break;
					}
				}
			}
			RectangleF bounds = new RectangleF(left, top - halfHeight, axis.LabelWidth, axis.LabelHeight);
			DrawRotatedText(context, Rectangle.Round(bounds), text, format.GetRotation(), format.GetFont(), color, alignment, Alignment.Center);
		}
		// The ticks use the same crossing offset, so they are drawn on both lines.
		PaintSpan(context, offset, axis);
	}

	/// <summary>
	/// Draws ticks at evenly divided positions; major ticks land every GetUnitStep divisions, and a
	/// minor tick sits halfway before each major one.
	/// </summary>
	private static void PaintBranch(RenderContext2 context, ValueAxis axis, int offset, int divisions)
	{
		ChartModel2 source = axis.GetDataSource();
		AxisScale2 scale = source.GetScale();
		// Nothing is drawn when both tick kinds are off or the axis line is hidden.
		if (axis.GetMajorTickMark() == LayoutMode.None && axis.GetMinorTickMark() == LayoutMode.None)
		{
			return;
		}
		if (!axis.GetLineFormat().IsVisible())
		{
			return;
		}
		PointF[] origin = GeometryHelper2.GetOrigin(source);
		while (true)
		{
			bool majorInside = false;
			bool majorOutside = false;
			switch (axis.GetMajorTickMark())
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
			switch (axis.GetMinorTickMark())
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
			if (axis.IsReversed())
			{
				start = new PointF(origin[0].X, origin[0].Y - scale.GetHeight());
				end = new PointF(origin[0].X, origin[0].Y);
			}
			else
			{
				start = new PointF(origin[0].X, origin[0].Y);
				end = new PointF(origin[0].X, origin[0].Y - scale.GetHeight());
			}
			// The step is negative when the axis is not reversed, because screen Y falls as the
			// axis climbs.
			float step = (end.Y - start.Y) / divisions;
			float x = start.X;
			float position = start.Y;
			float tickLength = ScaleTo40Percent(axis.GetTextFormat().GetFont().Size);
			// The loop runs while the position lies between start and end in either direction.
			// Positions that round to either end also pass, so accumulated float error does not
			// drop the last tick.
			while ((start.Y <= position && position <= end.Y) || (start.Y >= position && position >= end.Y) || Math.Round(position) == Math.Round(start.Y) || Math.Round(position) == Math.Round(end.Y))
			{
				if (majorInside)
				{
					LineDrawer.DrawLine(context, x, position, x + tickLength, position, axis.GetLineFormat());
				}
				if (majorOutside)
				{
					LineDrawer.DrawLine(context, x - tickLength, position, x, position, axis.GetLineFormat());
				}
				// The minor tick is half a major step behind the current major tick, only drawn if
				// it still lies on the axis.
				float minorPosition = position - axis.GetUnitStep() * step / 2f;
				if ((start.Y <= minorPosition && minorPosition <= end.Y) || (start.Y >= minorPosition && minorPosition >= end.Y) || Math.Round(minorPosition) == Math.Round(start.Y) || Math.Round(minorPosition) == Math.Round(end.Y))
				{
					if (minorInside)
					{
						LineDrawer.DrawLine(context, x, minorPosition, x + tickLength, minorPosition, axis.GetLineFormat());
					}
					if (minorOutside)
					{
						LineDrawer.DrawLine(context, x - tickLength, minorPosition, x, minorPosition, axis.GetLineFormat());
					}
				}
				position += axis.GetUnitStep() * step;
			}
			// After the loop, one more minor tick may be drawn half a step behind where the loop
			// stopped, covering the gap after the last major tick.
			if (axis.GetUnitStep() * step > end.Y - start.Y)
			{
				float lastMinor = position - axis.GetUnitStep() * step / 2f;
				if ((start.Y <= lastMinor && lastMinor <= end.Y) || (start.Y >= lastMinor && lastMinor >= end.Y) || Math.Round(lastMinor) == Math.Round(start.Y) || Math.Round(lastMinor) == Math.Round(end.Y))
				{
					if (minorInside)
					{
						LineDrawer.DrawLine(context, x, lastMinor, x + tickLength, lastMinor, axis.GetLineFormat());
					}
					if (minorOutside)
					{
						LineDrawer.DrawLine(context, x - tickLength, lastMinor, x, lastMinor, axis.GetLineFormat());
					}
				}
			}
			// The first pass uses the base origin; a positive offset triggers one more pass at the
			// shifted X, and clearing the offset ends the loop after it.
			if (offset <= 0)
			{
				return;
			}
			origin[0].X += offset;
			offset = 0;
		}
	}

	/// <summary>
	/// Draws ticks for a unit-counted axis: one pass for major ticks and a second, shorter pass for
	/// minor ticks, each stepped by the unit count of the axis's major or minor time unit.
	/// </summary>
	private static void PaintSpan(RenderContext2 context, int offset, ValueAxis axis)
	{
		ChartModel2 source = axis.GetDataSource();
		AxisScale2 scale = source.GetScale();
		if (axis.GetMajorTickMark() == LayoutMode.None && axis.GetMinorTickMark() == LayoutMode.None)
		{
			return;
		}
		if (!axis.GetLineFormat().IsVisible())
		{
			return;
		}
		PointF[] origin = GeometryHelper2.GetOrigin(source);
		while (true)
		{
			bool majorInside = false;
			bool majorOutside = false;
			switch (axis.GetMajorTickMark())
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
			if (axis.IsReversed())
			{
				start = new PointF(origin[0].X, origin[0].Y - scale.GetHeight());
				end = new PointF(origin[0].X, origin[0].Y);
			}
			else
			{
				start = new PointF(origin[0].X, origin[0].Y);
				end = new PointF(origin[0].X, origin[0].Y - scale.GetHeight());
			}
			SeriesRange range = axis.GetDateRange();
			double units;
			// Date axes of category type 0 use the same slot count as PaintNode's labels; other
			// axes use the raw maximum minus minimum.
			if ((int)axis.GetCategoryType() == 0 && axis.GetAxisPosition() == AxisPosition.Date)
			{
				units = CountUnits(range, (int)axis.GetMaximum(), (int)axis.GetMinimum(), axis.GetDataSource().IsDate1904()) + 1;
			}
			else
			{
				units = axis.GetMaximum() - axis.GetMinimum();
			}
			// The pixel length of one unit is signed like the axis direction; for example, 10
			// units over a 200-pixel upward axis give -20.
			float unitLength = (float)((end.Y - start.Y) / units);
			float x = start.X;
			float position = start.Y;
			float majorLength = ScaleTo40Percent(axis.GetTextFormat().GetFont().Size);
			while ((start.Y <= position && position <= end.Y) || (start.Y >= position && position >= end.Y) || Math.Round(position) == Math.Round(start.Y) || Math.Round(position) == Math.Round(end.Y))
			{
				if (majorInside)
				{
					LineDrawer.DrawLine(context, x, position, x + majorLength, position, axis.GetLineFormat());
				}
				if (majorOutside)
				{
					LineDrawer.DrawLine(context, x - majorLength, position, x, position, axis.GetLineFormat());
				}
				// Each major step is unitLength times the units CountUnits counts from the minimum
				// to the value GetUnitValue derives from the major unit.
				position += unitLength * CountUnits(range, GetUnitValue(axis.GetDateRange(), axis.GetMajorTimeUnit(), (int)axis.GetMajorUnit(), (int)axis.GetMinimum(), axis.GetDataSource().IsDate1904()), (int)axis.GetMinimum(), axis.GetDataSource().IsDate1904());
			}
			bool minorInside = false;
			bool minorOutside = false;
			switch (axis.GetMinorTickMark())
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
			x = start.X;
			position = start.Y;
			// The minor pass restarts from the axis start with a shorter tick length taken from
			// the label font size.
			float minorLength = ScaleTo28Percent(axis.GetTextFormat().GetFont().Size);
			while ((start.Y <= position && position <= end.Y) || (start.Y >= position && position >= end.Y) || Math.Round(position) == Math.Round(start.Y) || Math.Round(position) == Math.Round(end.Y))
			{
				if (minorInside)
				{
					LineDrawer.DrawLine(context, x, position, x + minorLength, position, axis.GetLineFormat());
				}
				if (minorOutside)
				{
					LineDrawer.DrawLine(context, x - minorLength, position, x, position, axis.GetLineFormat());
				}
				float minorStep = unitLength * CountUnits(range, GetUnitValue(axis.GetDateRange(), axis.GetMinorTimeUnit(), (int)axis.GetMinorUnit(), (int)axis.GetMinimum(), axis.GetDataSource().IsDate1904()), (int)axis.GetMinimum(), axis.GetDataSource().IsDate1904());
				// A zero minor step would never move the position, so the loop stops instead of
				// repeating forever.
				if (minorStep == 0)
				{
					break;
				}
				position += minorStep;
			}
			// As in PaintBranch, a positive offset gives one extra pass along the second axis
			// line.
			if (offset <= 0)
			{
				return;
			}
			origin[0].X += offset;
			offset = 0;
		}
	}
}
