/*
 * Lays out and draws a stacked line series whose category axis is a date scale, returning one
 * record per drawn data point. Each point's date is mapped to an x position in base-unit steps,
 * and its value, stacked on earlier series of the same sign, is mapped to a y offset from the zero
 * line. When up/down bars or high-low lines are on, the sibling line series on the same axis group
 * are positioned too, and their per-category points feed those bars and lines. Drop lines, error
 * bars, the line path and the point markers are drawn or registered only for the given series.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct ChartLayout2
{
	/// <summary>
	/// Returns object[4] entries of {series index, point index, screen position, category axis},
	/// one for each non-empty point of the given series, and draws into the context as a side
	/// effect.
	/// </summary>
	private static ArrayList BuildPlotItems(RenderContext2 context, ChartModel3 model, Rectangle bounds, float axisY)
	{
		ArrayList items = new ArrayList();
		ChartModel4 chart = model.GetChart();
		TokenKind[] kinds = new TokenKind[2];
		kinds[0] = TokenKind.Line;
		kinds[1] = TokenKind.LineMarkers;
		LegendPosition axisGroup = model.GetAxisGroup();
		SeriesCollection seriesCollection = chart.GetSeriesCollection();
		int seriesCount = seriesCollection.Count;
		// Gap width is a percentage, so 150 becomes 1.5 and later shrinks each up/down bar to
		// barWidth / 2.5.
		float gapRatio = model.GetGapWidth() / 100f;

		ChartSeries2 categoryAxis;
		ChartSeries2 valueAxis;
		ArrayList categories;
		if (axisGroup == LegendPosition.Secondary)
		{
			categoryAxis = chart.GetSecondaryCategoryAxis();
			valueAxis = chart.GetSecondaryValueAxis();
			categories = AxisTickCalculator.FlattenNestedLists((IList)chart.GetSeriesCollection().GetSecondaryCategories(), model.GetChart().UsesDate1904());
		}
		else
		{
			categoryAxis = chart.GetPrimaryCategoryAxis();
			valueAxis = chart.GetPrimaryValueAxis();
			categories = AxisTickCalculator.FlattenNestedLists((IList)chart.GetSeriesCollection().GetPrimaryCategories(), model.GetChart().UsesDate1904());
		}

		// Screen position of the zero value on the value axis.
		float baseY;
		// With min -10, max 30 and height 200, zero lies 30/40 of the way down, so baseY =
		// bounds.Y + 150, or bounds.Bottom - 150 on a reversed axis.
		if (valueAxis.IsReversed())
			baseY = bounds.Bottom - (float)valueAxis.GetMaximum() / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * bounds.Height;
		else
			baseY = bounds.Y + (float)valueAxis.GetMaximum() / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * bounds.Height;

		bool hasDropLines = model.HasDropLines();
		AxisLabelOptions dropLines = model.GetDropLines();
		AxisLabelOptions highLowLines = model.GetHighLowLines();
		CellLayout upBars = model.GetUpBars();
		CellLayout downBars = model.GetDownBars();
		int categoryCount = categories.Count;
		AxisScale2 baseUnit = categoryAxis.GetBaseUnit();
		int minDate = (int)categoryAxis.GetMinimum();
		int maxDate = (int)categoryAxis.GetMaximum();

		int divisions;
		// Between-categories layout needs one extra slot: dates 0 to 9 give 9 + 1 = 10 slots.
		// Otherwise a zero span is raised to 1 so the division below cannot divide by zero.
		if (categoryAxis.IsBetweenCategories() || chart.IsCrossBetween())
		{
			divisions = ChartRenderer4.GetDateDifference(baseUnit, maxDate, minDate, model.GetChart().UsesDate1904()) + 1;
		}
		else
		{
			divisions = ChartRenderer4.GetDateDifference(baseUnit, maxDate, minDate, model.GetChart().UsesDate1904());
			if (divisions == 0)
				divisions = 1;
		}

		// For example, a width of 300 over 10 slots gives 30 pixels per base unit.
		double unitWidth = (double)bounds.Width / (double)divisions;
		float barWidth = 0f;
		ArrayList pointLists = new ArrayList();
		ArrayList visiblePoints = new ArrayList();
		// The list order gives each series its stacking position, so only series earlier in this
		// list add to a point's stacked value.
		IList groups = seriesCollection.GetSeriesByType(axisGroup, kinds);

		for (int groupIndex = 0; groupIndex < groups.Count; groupIndex++)
		{
			ChartModel3 group = (ChartModel3)groups[groupIndex];
			if (chart.IsRestricted() && !group.Equals(model))
				continue;
			// Sibling series are kept only to feed up/down bars and high-low lines, and a
			// restricted chart skips them entirely.
			if (!model.HasUpDownBars() && !model.HasHighLowLines() && !group.Equals(model))
				continue;

			int groupPosition = seriesCollection.GetSeriesIndex(group, axisGroup, kinds);
			int seriesIndex = group.GetIndex();
			Pen pen = null;
			ArrayList points = new ArrayList();

			for (int pointIndex = 0; pointIndex < categoryCount; pointIndex++)
			{
				DataPoint3 point = group.GetPoints().GetPoint(pointIndex);
				if (point == null)
				{
					// A null keeps this list aligned with the category index, which the high-low
					// pass below reads by position.
					points.Add(null);
					if (group.Equals(model))
						visiblePoints.Add(null);
					continue;
				}

				// A new pen is made from each point's line format and the previous one is
				// disposed, so after the loop the pen holds the last non-null point's format.
				if (pen != null)
					pen.Dispose();
				pen = LineRenderer.CreatePen(point.GetLineFormat());

				// Category values must be integer date serials in text form, or int.Parse throws.
				int category = int.Parse(categories[pointIndex].ToString());
				category = ChartRenderer4.TruncateDatePart(baseUnit, category, model.GetChart().UsesDate1904());
				int span = ChartRenderer4.GetDateDifference(baseUnit, category, minDate, model.GetChart().UsesDate1904());
				float offset = (float)(unitWidth * span);
				// The bar slot is the distance from this date to the date one major unit later,
				// measured in base units. With a one-day major unit and 30-pixel units, that is 30
				// pixels. The value left by the final point is the one the up/down bars use.
				barWidth = (float)(unitWidth * ChartRenderer4.GetDateDifference(baseUnit,
					ChartRenderer4.AddDateInterval(categoryAxis.GetBaseUnit(), categoryAxis.GetMajorUnitScale(), (int)categoryAxis.GetMajorUnit(), category, model.GetChart().UsesDate1904()),
					category, model.GetChart().UsesDate1904()));
				// A half-slot shift puts the point in the middle of its slot, e.g. 15 pixels into
				// a 30-pixel slot.
				if (categoryAxis.IsBetweenCategories() || chart.IsCrossBetween())
					offset += (float)(unitWidth / 2d);

				float x;
				if (categoryAxis.IsReversed())
					x = bounds.X + bounds.Width - offset;
				else
					x = bounds.X + offset;

				// Stack the value on the earlier series of the same sign.
				double value = point.GetValue();
				double stacked = value;
				// Positive values add only earlier positive values, while negative values add
				// earlier values that are zero or below. Earlier values of 2 and -1 with a value
				// of 3 give 5.
				if (value >= 0d)
				{
					for (int k = 0; k < groupPosition; k++)
					{
						DataPoint3 other = ((ChartModel3)groups[k]).GetPoints().GetPoint(pointIndex);
						if (other == null)
							continue;
						double otherValue = other.GetValue();
						if (otherValue > 0d)
							stacked += otherValue;
					}
				}
				else
				{
					for (int k = 0; k < groupPosition; k++)
					{
						DataPoint3 other = ((ChartModel3)groups[k]).GetPoints().GetPoint(pointIndex);
						if (other == null)
							continue;
						double otherValue = other.GetValue();
						if (otherValue <= 0d)
							stacked += otherValue;
					}
				}

				// Here y is still a distance in pixels from the zero line, not a screen
				// coordinate.
				float y = (float)Math.Abs(stacked) / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * bounds.Height;

				BarSeries errorBars = model.GetErrorBars();
				if (errorBars != null && errorBars.GetKind() != FlagKind.Horizontal)
				{
					PointF origin = new PointF(x, baseY);
					if (!point.IsEmpty())
					{
						double plus = 0d;
						double minus = 0d;
						switch (errorBars.GetValueType())
						{
							case LabelMode.Custom:
								// Custom amounts are read by point index, and a list shorter than
								// that index yields 0.
								plus = errorBars.GetPlusValues().Count > pointIndex ? errorBars.ParseValue(errorBars.GetPlusValues()[pointIndex]) : 0d;
								minus = errorBars.GetMinusValues().Count > pointIndex ? errorBars.ParseValue(errorBars.GetMinusValues()[pointIndex]) : 0d;
								break;
							case LabelMode.Fixed:
								plus = errorBars.GetAmount();
								minus = plus;
								break;
							case LabelMode.Percentage:
								// For example, an amount of 10 on a value of -40 gives 4 on both
								// sides.
								plus = errorBars.GetAmount() * Math.Abs(value) / 100d;
								minus = plus;
								break;
						}

						float plusLength = (float)plus / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * bounds.Height;
						float minusLength = (float)minus / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * bounds.Height;

						// The error bar's origin moves from the zero line toward the stacked
						// value, with the direction set by the value's sign and the axis reversal.
						if (valueAxis.IsReversed())
						{
							if (value < 0d)
								origin.Y -= y;
							else
								origin.Y += y;
						}
						else
						{
							if (value < 0d)
								origin.Y += y;
							else
								origin.Y -= y;
						}

						if (group.Equals(model))
							errorBars.AddErrorBar(origin, plusLength, minusLength);
					}
				}

				// This converts the distance into a screen y, above the zero line for positive
				// values on a normal axis.
				if (valueAxis.IsReversed())
					y = value < 0d ? baseY - y : baseY + y;
				else
					y = value < 0d ? baseY + y : baseY - y;

				PointF position = new PointF(x, y);
				// Later points go through InsertPointSorted, which receives the axis reversal
				// flag.
				if (points.Count != 0)
					InsertPointSorted(position, points, categoryAxis.IsReversed());
				else
					points.Add(position);

				if (!group.Equals(model))
					continue;

				if (hasDropLines)
					LineRenderer.DrawLine(context, x, y, x, axisY, dropLines);

				// Empty points still get a position here for DrawVisiblePoints, but they get no
				// returned item.
				visiblePoints.Add(position);
				if (!point.IsEmpty())
				{
					object[] item = new object[4];
					item[0] = seriesIndex;
					item[1] = pointIndex;
					item[2] = position;
					item[3] = categoryAxis;
					items.Add(item);
				}
			}

			if (group.Equals(model))
			{
				// A series with no non-null points falls back to the series' own line format for
				// its path.
				if (pen == null)
					pen = LineRenderer.CreatePen(group.GetLineFormat());
				DrawPathSegments(context, group, points, pen, bounds);
			}
			if (pen != null)
				pen.Dispose();
			// Lists are stored in processing order, which sets the open and close roles below.
			pointLists.Add(points);
		}

		// High-low lines and up/down bars per category.
		for (int index = 0; index < categoryCount; index++)
		{
			bool hasMax = false;
			bool hasMin = false;
			float maxY = 0f;
			float minY = 0f;
			float lineX = 0f;
			bool hasOpen = false;
			bool hasClose = false;
			float openY = 0f;
			float closeY = 0f;

			for (int listIndex = 0; listIndex < pointLists.Count; listIndex++)
			{
				ArrayList list = (ArrayList)pointLists[listIndex];
				if (list.Count <= index || list[index] == null)
					continue;

				PointF p = (PointF)list[index];
				lineX = p.X;
				// Screen y values are compared, so the first point seeds maxY, the second fixes
				// the pair, and later points widen the range. lineX ends at the last list's x.
				if (!hasMax)
				{
					maxY = p.Y;
					hasMax = true;
				}
				else if (!hasMin)
				{
					if (maxY < p.Y)
					{
						minY = maxY;
						maxY = p.Y;
					}
					else
					{
						minY = p.Y;
					}
					hasMin = true;
				}
				else
				{
					if (maxY < p.Y)
						maxY = p.Y;
					if (minY > p.Y)
						minY = p.Y;
				}

				// Open comes from the first collected list and close from the last one.
				if (listIndex == 0)
				{
					openY = p.Y;
					hasOpen = true;
				}
				else if (listIndex == pointLists.Count - 1)
				{
					closeY = p.Y;
					hasClose = true;
				}
			}

			// FitsWithinBounds receives the end points by reference, and the line is drawn only
			// when it accepts them.
			if (model.HasHighLowLines() && hasMax && hasMin
				&& FitsWithinBounds(valueAxis.GetOrientation(), bounds, ref lineX, ref maxY, ref lineX, ref minY))
			{
				LineRenderer.DrawLine(context, lineX, maxY, lineX, minY, highLowLines);
			}

			// Close comes only from a list after the first one, so the bars need at least two
			// collected lists with a point at this category.
			if (model.HasUpDownBars() && hasOpen && hasClose)
			{
				int width = (int)(barWidth / (1f + gapRatio));
				RectangleF bar = default(RectangleF);
				// A smaller screen y means the open point sits higher on screen than the close
				// point, so the down-bar format is used.
				if (openY <= closeY)
				{
					bar.Width = (float)width;
					bar.Height = closeY - openY;
					bar.X = lineX - bar.Width / 2f;
					bar.Y = openY;
					DrawBarFill(context, downBars, bar);
				}
				else
				{
					bar.Width = (float)width;
					bar.Height = openY - closeY;
					bar.X = lineX - bar.Width / 2f;
					bar.Y = closeY;
					DrawBarFill(context, upBars, bar);
				}
			}
		}

		// Markers are drawn after the lines and bars so they sit on top.
		DrawVisiblePoints(context, model, visiblePoints, bounds);
		return items;
	}
}
