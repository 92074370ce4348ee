/*
 * Lays out tick values for a linear value axis and writes the resulting bounds and units back onto
 * the scale, passing log scales to LayoutSeries instead. It fixes up empty or inverted ranges,
 * lets SolveAxisRange pick offsets and a major unit, fills values through BuildAxisTicks, then
 * coarsens the unit while the measured labels are too wide for the axis. The first entry of values
 * becomes the maximum and the last becomes the minimum.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct AxisLabelLayout
{
	internal static void LayoutRows(RenderContext2 context, AxisScale scale, double valMax, double valMin, bool allowHeadroom, ArrayList values, TokenKind kind, Rectangle bounds, bool isHorizontal, DataSeries series)
	{
		if (scale.IsLogScale())
		{
			LayoutSeries(context, scale, valMax, valMin, values, kind, bounds, isHorizontal, series);
			return;
		}
		double originalMax = valMax;
		double originalMin = valMin;
		scale.GetAxis();
		bool isPercent = IsIdentifierStart(kind);
		// An all-zero range gets a default of 0 to 1.2. The top is 1.0 without headroom or for
		// that series kind, and 100 for percent formats.
		if (valMax == valMin && valMax == 0.0)
		{
			double defaultMax = 1.2;
			if (!allowHeadroom || IsQuoteCharacter(series.GetKind()))
			{
				defaultMax = 1.0;
			}
			if (isPercent)
			{
				defaultMax = 100.0;
			}
			scale.SetMaxValue(defaultMax);
			valMax = defaultMax;
			originalMax = defaultMax;
			scale.SetMinValue(0.0);
		}
		else if (valMax <= valMin)
		{
			// A flat or inverted range with only one automatic end moves that end one unit away
			// from the fixed end; a fixed max of 5 gives a min of 4.
			if (!scale.IsAutoMax() && scale.IsAutoMin())
			{
				scale.SetMinValue(valMax - 1.0);
				valMin = scale.GetMinValue();
			}
			else if (scale.IsAutoMax() && !scale.IsAutoMin())
			{
				scale.SetMaxValue(valMin + 1.0);
				valMax = scale.GetMaxValue();
			}
		}
		bool autoMax = scale.IsAutoMax();
		bool autoMin = scale.IsAutoMin();
		double majorUnit = 0.0;
		int unitCount = 1;
		if (isPercent)
		{
			if (valMax == 100.0 && scale.IsAutoMax())
			{
				scale.SetMaxValue(100.0);
			}
			if (valMin == -100.0 && scale.IsAutoMin())
			{
				scale.SetMinValue(-100.0);
			}
			// The flags read before the setters above are written back, so forcing ±100 keeps the
			// automatic settings in effect.
			scale.SetAutoMax(autoMax);
			scale.SetAutoMin(autoMin);
		}
		double startOffset = 0.0;
		double endOffset = 0.0;
		SolveAxisRange(ref startOffset, ref endOffset, ref valMin, ref valMax, ref majorUnit, ref unitCount, scale, isHorizontal, originalMax, originalMin, autoMax, autoMin);
		// A fixed minor unit acts as a floor for the major unit.
		if (!scale.IsAutoMinorUnit())
		{
			if (!scale.IsAutoMajorUnit() && scale.GetMajorUnit() < scale.GetMinorUnit())
			{
				throw new ArgumentException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19));
			}
			if (majorUnit < scale.GetMinorUnit())
			{
				majorUnit = scale.GetMinorUnit();
			}
		}
		BuildAxisTicks(scale, unitCount, majorUnit, endOffset, startOffset, values, originalMax, originalMin, autoMax, autoMin, isPercent);
		int labelWidth = ComputeCellWidth(context, scale, isHorizontal, series, bounds);
		int available;
		if (scale.GetAxis().HasManualLayout())
		{
			if (isHorizontal)
			{
				available = (int)scale.GetAxis().GetLayout().GetWidth();
			}
			else
			{
				available = (int)scale.GetAxis().GetLayout().GetHeight();
			}
		}
		else
		{
			available = isHorizontal ? bounds.Width : bounds.Height;
		}
		// Each pass normalizes the major unit and multiplies it by ten, then rebuilds the ticks.
		// It stops at three or fewer values, when there is no space, or for date formats with
		// twelve values or fewer.
		while (scale.IsAutoMajorUnit() && values.Count > 3 && labelWidth > available && available != 0)
		{
			TokenKind formatKind = scale.GetAxis().GetFormatKind();
			bool isDateKind = formatKind == TokenKind.DayMonth || formatKind == TokenKind.ShortDate || formatKind == TokenKind.LongDate || formatKind == TokenKind.MonthYear || formatKind == TokenKind.DateTime || formatKind == TokenKind.Date;
			if (isDateKind && values.Count <= 12)
			{
				break;
			}
			double exponent;
			NormalizeMantissa(majorUnit, out majorUnit, out exponent);
			majorUnit *= 10.0;
			BuildAxisTicks(scale, unitCount, majorUnit, endOffset, startOffset, values, originalMax, originalMin, autoMax, autoMin, isPercent);
			labelWidth = ComputeCellWidth(context, scale, isHorizontal, series, bounds);
		}
		// With fewer than two ticks, the scale keeps its earlier bounds and units.
		if (values.Count < 2)
		{
			return;
		}
		scale.SetMaxValue((double)values[0]);
		scale.SetMinValue((double)values[values.Count - 1]);
		if (scale.IsAutoMajorUnit())
		{
			scale.SetMajorUnit(majorUnit);
		}
		if (scale.IsAutoMinorUnit())
		{
			// The minor unit defaults to a fifth of the major unit, so 10 gives 2.
			scale.SetMinorUnit(scale.GetMajorUnit() / 5.0);
		}
	}
}
