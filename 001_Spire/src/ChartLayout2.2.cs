/*
 * Lays out the column rectangles for one series of a column chart and turns them into
 * label-placement entries. ComputeColumnBounds gets overlap and gap width from the first series of
 * the axis group, divides the plot width into category slots and places each column within its
 * slot. It also records error bars on the series format and clips each column to the plot bounds.
 * Through ClipToBounds and ApplyBackgroundFill it writes the fill and border bounds and default
 * colors onto each point. The object[5] entries it returns are read by RenderColumnEntries, which
 * expects the same field order.
 */
using System;
using System.Windows.Forms;
using System.Collections;
using System.Drawing;
using Spire.Presentation.Converter.Cells.Charts.Interface.Enums;

internal partial struct ChartLayout2 {
	/// <summary>
	/// Returns one entry per drawn column: series number, point index, clipped rectangle, category
	/// axis and whether the column sits above the baseline. Points that are null or empty, fully
	/// outside the bounds or clipped too narrow produce no entry.
	/// </summary>
	private static ArrayList ComputeColumnBounds(RenderContext3 context, ChartSeries2 series, Rectangle bounds, float baseline, double crossValue) {
		ChartModel chart = series.GetChart();
		ChartBuilder builder = chart.GetBuilder();
		AxisGroup axisGroup = series.GetAxisGroup();
		// These defaults apply only when the axis group has no first series; otherwise the series'
		// percentages are divided by 100, so 150 becomes 1.5.
		float overlap = 0f;
		float gapWidth = 1.5f;
		ChartSeries2 firstSeries = chart.GetBuilder().GetFirstSeries(axisGroup);
		if (firstSeries != null) {
			overlap = firstSeries.GetOverlap() / 100f;
			gapWidth = firstSeries.GetGapWidth() / 100f;
		}

		AxisScale2 categoryAxis;
		AxisScale2 valueAxis;
		int seriesCount;
		ArrayList categories;
		if (axisGroup != AxisGroup.Primary) {
			categoryAxis = chart.GetSecondaryCategoryAxis();
			valueAxis = chart.GetSecondaryValueAxis();
			seriesCount = builder.CountSeries(AxisGroup.Secondary);
			categories = AxisLabelLayout.CollectDescendants(chart.GetBuilder().GetSecondaryCategories(), chart.IsDateAxis());
		} else {
			categoryAxis = chart.GetPrimaryCategoryAxis();
			valueAxis = chart.GetPrimaryValueAxis();
			seriesCount = builder.CountSeries(AxisGroup.Primary);
			categories = AxisLabelLayout.CollectDescendants(chart.GetBuilder().GetPrimaryCategories(), chart.IsDateAxis());
		}

		// With a logarithmic value axis, the maximum, the minimum and the cross value are all
		// converted so that the heights below are linear in log space.
		double maximum = valueAxis.IsLogarithmic() ? valueAxis.ToLogScale(valueAxis.GetMaximum()) : valueAxis.GetMaximum();
		double minimum = valueAxis.IsLogarithmic() ? valueAxis.ToLogScale(valueAxis.GetMinimum()) : valueAxis.GetMinimum();
		if (valueAxis.IsLogarithmic())
			crossValue = valueAxis.ToLogScale(crossValue);

		ArrayList result = new ArrayList();
		int categoryCount = categories.Count;
		PairedIndex baseUnit = categoryAxis.GetBaseUnit();
		int categoryMinimum = (int)categoryAxis.GetMinimum();
		int categoryMaximum = (int)categoryAxis.GetMaximum();
		int slotCount = 0;
		// Between-category placement needs one slot more than the category span, because each
		// category takes a whole slot. Otherwise a span of zero is raised to 1 so the division
		// below cannot be by zero.
		if (categoryAxis.IsBetweenCategories() || chart.IsCrossBetween()) {
			slotCount = ChartLabelLayout.GetCategoryOffset(baseUnit, categoryMaximum, categoryMinimum, chart.IsDateAxis()) + 1;
		} else {
			slotCount = ChartLabelLayout.GetCategoryOffset(baseUnit, categoryMaximum, categoryMinimum, chart.IsDateAxis());
			if (slotCount == 0)
				slotCount = 1;
		}

		double slotWidth = (double)bounds.Width / (double)slotCount;
		double average = 0d;
		int averagedCount = 0;
		// The average of the non-empty, non-hidden values is only used by the error-bar branch
		// that draws around the mean.
		for (int index = 0; index < categoryCount; index++) {
			DataPoint point = series.GetPoints().GetAt(index);
			if (point == null || point.IsEmpty() || point.IsHidden())
				continue;
			average += point.GetValue();
			averagedCount++;
		}
		if (averagedCount > 0) {
			average /= averagedCount;
		}

		for (int index = 0; index < categoryCount; index++) {
			DataPoint point = series.GetPoints().GetAt(index);
			// Each slot holds seriesCount columns, minus the shared overlaps, plus one gap.
			// Example: slotWidth 100, 2 series, overlap 0 and gap 1.5 give 100 / 3.5 ≈ 28.57 per
			// column and a gap of ≈ 42.86.
			float columnWidth = (float)(slotWidth / (seriesCount - overlap * (seriesCount - 1) + gapWidth));
			float overlapWidth = columnWidth * overlap;
			float gapSize = columnWidth * gapWidth;
			int category = int.Parse(categories[index].ToString());
			category = ChartLabelLayout.NormalizeCategory(baseUnit, category, chart.IsDateAxis());
			int position = ChartLabelLayout.GetCategoryOffset(baseUnit, category, categoryMinimum, chart.IsDateAxis());
			float offset = (float)(slotWidth * position);
			// When columns are not placed between categories, they are centered on the category
			// position, so the slot is moved back half a width.
			if (!categoryAxis.IsBetweenCategories() && !chart.IsCrossBetween())
				offset -= (float)(slotWidth / 2d);

			float left;
			if (!categoryAxis.IsReversed())
				left = bounds.X + offset + gapSize / 2f + 1f;
			else
				left = bounds.X + bounds.Width - offset - gapSize / 2f - columnWidth - 1f;

			ChartType_Chart[] chartTypes = new ChartType_Chart[1];
			chartTypes[0] = ChartType_Chart.Column;
			// The series' position among the column series sets its shift within the slot. If the
			// series is not found, the entries collected so far are returned at once.
			int seriesIndex = builder.GetSeriesIndex(series, axisGroup, chartTypes);
			if (seriesIndex == -1)
				return result;
			int seriesNumber = series.GetIndex();
			if (!categoryAxis.IsReversed())
				left += seriesIndex * (columnWidth - overlapWidth);
			else
				left -= seriesIndex * (columnWidth - overlapWidth);

			if (point == null || point.IsEmpty())
				continue;

			double value = point.GetValue();
			// The height is signed: crossValue 0, value 5, range 0..10 and a height of 200 give
			// -100, meaning 100 pixels above the baseline on a normal axis.
			float height = (float)(crossValue - value) / (float)(maximum - minimum) * bounds.Height;
			bool isZero = false;
			if (height == 0f)
				isZero = true;

			SeriesFormat errorBars = series.GetSeriesFormat();
			PointF barPoint = new PointF(left + columnWidth / 2f, baseline);
			float plus = 0f;
			float minus = 0f;
			if (errorBars != null) {
				// Error bar lengths are measured in tick intervals: the plot height divided by the
				// number of gaps between ticks, or 0 when there are fewer than two ticks.
				double tickInterval = valueAxis.Ticks.Count > 1 ? (double)bounds.Height / (valueAxis.Ticks.Count - 1) : 0d;
				switch (errorBars.GetValueType()) {
				case TabStop.alignClearAll0: {
						double customValue = 0d;
						// The per-point plus and minus values default to 0 past the end of their
						// lists. A failed conversion is logged and leaves customValue unchanged.
						try {
							if (errorBars.GetPlusValues().Count <= index)
								customValue = 0d;
							else
								customValue = Convert.ToDouble(errorBars.GetPlusValues()[index]);
						} catch (Exception ex) {
							ErrorLogger.Log(ex);
						}
						double plusHeight = tickInterval * (customValue / valueAxis.GetDisplayUnit());
						float.TryParse(plusHeight.ToString(), out plus);
						try {
							if (errorBars.GetMinusValues().Count <= index)
								customValue = 0d;
							else
								customValue = Convert.ToDouble(errorBars.GetMinusValues()[index]);
						} catch (Exception ex) {
							ErrorLogger.Log(ex);
						}
						double minusHeight = tickInterval * (customValue / valueAxis.GetDisplayUnit());
						float.TryParse(minusHeight.ToString(), out minus);
						break;
					}
				case TabStop.alignLeft: {
						double fixedHeight = tickInterval * (errorBars.GetValue() / valueAxis.GetDisplayUnit());
						float.TryParse(fixedHeight.ToString(), out plus);
						minus = plus;
						break;
					}
				case TabStop.alignCenter: {
						double percentHeight = tickInterval * (point.GetValue() / valueAxis.GetDisplayUnit() * (errorBars.GetValue() / 100d));
						float.TryParse(percentHeight.ToString(), out plus);
						minus = plus;
						break;
					}
				// This branch anchors its bar at the series average rather than at the column top,
				// and adds it directly. For that reason it is excluded from the shared AddErrorBar
				// call below.
				case TabStop.alignRight: {
						double deviationHeight = tickInterval * errorBars.GetValue();
						float.TryParse(deviationHeight.ToString(), out plus);
						minus = plus;
						float averageY = baseline - (float)((average - crossValue) / (maximum - minimum) * bounds.Height);
						PointF averagePoint = new PointF(barPoint.X, averageY);
						errorBars.AddErrorBar(averagePoint, plus, minus);
						break;
					}
				case TabStop.alignBottom:
					if (bounds.Height <= bounds.Width)
						plus = (float)(tickInterval * 1.2);
					else
						plus = (float)(tickInterval * 0.8);
					minus = plus;
					break;
				}

				// The bar point is moved from the baseline to the column end, in the direction the
				// value axis runs.
				if (errorBars.GetValueType() != TabStop.alignRight) {
					if (valueAxis.IsReversed())
						barPoint.Y -= height;
					else
						barPoint.Y += height;
					errorBars.AddErrorBar(barPoint, plus, minus);
				}
			}

			// Negative heights are made positive, and top is moved up, so the rectangle always has
			// a non-negative height measured down from top.
			float top = baseline;
			if (valueAxis.IsReversed()) {
				if (height < 0f)
					height = -height;
				else
					top -= height;
			} else if (height < 0f) {
				height = -height;
				top -= height;
			}

			// The extra pixel of height is then trimmed wherever the column runs past the top or
			// the bottom of the bounds.
			RectangleF column = new RectangleF(left, top, columnWidth, height + 1f);
			if (column.Y < bounds.Y) {
				column.Height -= bounds.Y - column.Y;
				column.Y = bounds.Y;
			}
			if (column.Bottom > bounds.Bottom + 1)
				column.Height -= column.Bottom - bounds.Bottom;
			if (column.Right < bounds.X || column.Left > bounds.Right)
				continue;
			if (column.X < bounds.X) {
				column.Width -= bounds.X - column.X;
				column.X = bounds.X;
			} else if (column.Right > bounds.Right) {
				column.Width -= column.Right - bounds.Right;
			}
			// Columns clipped to under roughly a third of their nominal width are dropped. With a
			// width of 28.57, anything narrower than about 8.19 is skipped.
			if (column.Width + 1f < (columnWidth - 1f) / 3f)
				continue;

			if (!isZero)
				ClipToBounds(context, point, column, baseline, valueAxis, bounds);

			// A column counts as above when it starts above the baseline. A zero value falls back
			// to the axis direction.
			bool isAbove;
			if (column.Y < baseline)
				isAbove = true;
			else if (value != 0d)
				isAbove = false;
			else if (!valueAxis.IsReversed())
				isAbove = true;
			else
				isAbove = false;

			object[] entry = new object[5];
			entry[0] = seriesNumber;
			entry[1] = index;
			entry[2] = column;
			entry[3] = categoryAxis;
			entry[4] = isAbove;
			result.Add(entry);
		}
		return result;
	}

	/// <summary>
	/// Changes only the point's fill and border bounds. The area is a struct copy, so the rectangle
	/// stored in the caller's entry is not shrunk by the border width.
	/// </summary>
	private static void ClipToBounds(RenderContext3 context, DataPoint point, RectangleF area, float baseline, AxisScale2 valueAxis, Rectangle bounds) {
		ApplyBackgroundFill(point);
		if (point.GetFillStyle().GetFillType() != 0) {
			// The bottom of the fill is clipped only when no border line is drawn.
			if (area.Bottom > bounds.Bottom && !point.GetBorder().HasLine())
				area.Height -= area.Bottom - bounds.Bottom;
			point.GetFillStyle().SetBounds(area);
		}
		area.Width -= point.GetBorder().GetWidth() / 2f;
		area.Height -= point.GetBorder().GetWidth() / 2f;
		point.GetBorder().SetBounds(area);
	}

	/// <summary>
	/// Fills in default colors only for an automatic, non-inherited fill with a non-zero fill type.
	/// Chart kinds above 16 take the automatic color instead. Otherwise an empty fore color becomes
	/// white and any drawn border becomes black.
	/// </summary>
	internal static void ApplyBackgroundFill(DataPoint point)
	{
		PathStyle fill = point.GetFillStyle();
		AxisOwner border = point.GetBorder();
		bool isAutomatic = fill.IsAutomatic();
		if (!isAutomatic || fill.IsInherited() || fill.GetFillType() == 0)
			return;
		if (point.GetSeries().GetChartKind() > 16) {
			fill.SetForeColor(fill.GetAutomaticColor());
			return;
		}
		Color color = fill.GetForeColor();
		if (color.IsEmpty)
			fill.SetForeColor(Color.White);
		if (border.GetLineStyle() == SixAlignment.None)
			return;
		border.SetColor(Color.Black);
	}

	/// <summary>
	/// Unpacks each entry in the field order written by ComputeColumnBounds. Each label's distance
	/// from its column is the chart's label distance scaled by MathHelper3.ScaleFactor.
	/// </summary>
	internal static void RenderColumnEntries(RenderContext3 context, ChartModel chart, ArrayList entries) {
		for (int i = 0; i < entries.Count; i++) {
			object[] array = (object[])entries[i];
			int seriesIndex = (int)array[0];
			int pointIndex = (int)array[1];
			RectangleF rect = (RectangleF)array[2];
			AxisScale2 axis = (AxisScale2)array[3];
			bool isAbove = (bool)array[4];
			int offset = (int)(chart.GetLabelDistance() * MathHelper3.ScaleFactor);
			PlaceDataLabel(context, axis, seriesIndex, pointIndex, rect, isAbove, offset);
		}
	}
}
