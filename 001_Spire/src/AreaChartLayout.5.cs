/*
 * Works out and draws the filled bands of a 100% stacked area chart. BuildSeriesPoints turns the
 * requested series, plus the series just below it in stacking order, into lists of screen points
 * that InsertPointSorted keeps ordered by X. It also records error bars for the requested series,
 * then passes the lists and the label list it returns to DrawStackedBands. DrawAreaSeries closes
 * each point list down to a baseline as a polygon, sizes the fill brush with GetPointsBounds, and
 * adds one label entry per point.
 */
using System;
using System.Collections;
using System.Drawing;
using Spire.Presentation.Converter.Cells.Charts.Interface.Enums;

internal partial struct AreaChartLayout
{
	/// <summary>
	/// Returns the label entries gathered while drawing the band that ends at the given series; an
	/// empty list means no 100% stacked area series exists on this axis group.
	/// </summary>
	private static ArrayList BuildSeriesPoints(RenderContext2 context, ChartModel2 dataSource, ChartSeries2 series, Rectangle bounds, float baseline, ChartGrouping grouping)
	{
		ArrayList labelInfos = new ArrayList();
		ChartType_Chart chartType = ChartType_Chart.Area100PercentStacked;
		ChartSeriesCollection seriesCollection = dataSource.GetSeriesCollection();
		ChartSeries2 firstSeries = dataSource.GetSeriesCollection().FindSeriesByAxisAndType(grouping, chartType);
		if (firstSeries == null)
		{
			return labelInfos;
		}
		ValueAxis categoryAxis;
		ValueAxis valueAxis;
		ArrayList categories;
		// Any grouping other than Primary takes the secondary axes, and its category list is built
		// from the series names rather than from the categories.
		if (grouping != ChartGrouping.Primary)
		{
			categoryAxis = dataSource.GetSecondaryCategoryAxis();
			valueAxis = dataSource.GetSecondaryValueAxis();
			categories = ListHelper.ToCategoryList((IList)dataSource.GetSeriesCollection().SeriesNames(), dataSource.UsesDateCategories());
		}
		else
		{
			categoryAxis = dataSource.GetPrimaryCategoryAxis();
			valueAxis = dataSource.GetPrimaryValueAxis();
			categories = ListHelper.ToCategoryList((IList)dataSource.GetSeriesCollection().Categories(), dataSource.UsesDateCategories());
		}
		float zeroLine;
		// zeroLine is the Y pixel of value 0. For an axis from 0 to 100 with bounds.Y 10 and
		// height 200, the non-reversed case gives 10 + 100/100*200 = 210, the bottom edge; the
		// reversed case gives the top edge.
		if (valueAxis.IsReversed())
		{
			zeroLine = bounds.Bottom - (float)valueAxis.GetMaximum() / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * bounds.Height;
		}
		else
		{
			zeroLine = bounds.Y + (float)valueAxis.GetMaximum() / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * bounds.Height;
		}
		double minimum = valueAxis.GetMinimum();
		double maximum = valueAxis.GetMaximum();
		bool hasDropLines = firstSeries.HasDropLines();
		ChartDataLabels dropLines = firstSeries.GetDropLines();
		int categoryCount = categories.Count;
		SeriesRange range = categoryAxis.GetRange();
		int minCategory = (int)categoryAxis.GetMinimum();
		int maxCategory = (int)categoryAxis.GetMaximum();
		int slotCount;
		// Between-tick-mark placement needs one extra slot so that each category gets a full slot
		// width. Otherwise the slot count is at least 1, which keeps slotWidth finite.
		if (categoryAxis.IsBetweenTickMarks() || dataSource.IsBetweenCategories())
		{
			slotCount = LabelLayout3.GetCategoryOffset(range, maxCategory, minCategory, dataSource.UsesDateCategories()) + 1;
		}
		else
		{
			slotCount = LabelLayout3.GetCategoryOffset(range, maxCategory, minCategory, dataSource.UsesDateCategories());
			if (slotCount == 0)
			{
				slotCount = 1;
			}
		}
		double slotWidth = (double)bounds.Width / (double)slotCount;
		ArrayList seriesPoints = new ArrayList();
		IList orderedSeries = seriesCollection.GetSeriesByAxisAndTypes(grouping, new ChartType_Chart[] { chartType });
		ArrayList drawnSeries = new ArrayList();
		int seriesPosition = seriesCollection.IndexOfSeries(series, grouping, new ChartType_Chart[] { chartType });
		// Only two series are built: the one directly below in stacking order, whose top edge is
		// the lower edge of this band, and the requested series itself.
		ChartSeries2 previousSeries = null;
		if (seriesPosition > 0)
		{
			previousSeries = seriesCollection.FindSeriesAtIndex(seriesPosition - 1, grouping, new ChartType_Chart[] { chartType });
		}
		if (previousSeries != null)
		{
			drawnSeries.Add(previousSeries);
		}
		drawnSeries.Add(series);
		for (int seriesIndex = 0; seriesIndex < drawnSeries.Count; seriesIndex++)
		{
			ChartSeries2 currentSeries = (ChartSeries2)drawnSeries[seriesIndex];
			int stackPosition = seriesCollection.IndexOfSeries(currentSeries, grouping, new ChartType_Chart[] { chartType });
			int dataIndex = currentSeries.GetIndex();
			ArrayList points = new ArrayList();
			// The average counts empty points as zero but still divides by every category; it is
			// used only for standard deviation error bars.
			double average = 0.0;
			for (int pointIndex = 0; pointIndex < categoryCount; pointIndex++)
			{
				DataPoint2 valuePoint = seriesCollection.SeriesAt(dataIndex).GetDataPoints().PointAt(pointIndex);
				if (valuePoint != null && !valuePoint.IsEmpty())
				{
					average += valuePoint.GetValue();
				}
			}
			average /= categoryCount;
			for (int categoryIndex = 0; categoryIndex < categoryCount; categoryIndex++)
			{
				DataPoint2 dataPoint = seriesCollection.SeriesAt(dataIndex).GetDataPoints().PointAt(categoryIndex);
				// Category labels must parse as integers, or int.Parse throws.
				int dataValueRow = int.Parse(categories[categoryIndex].ToString());
				dataValueRow = LabelLayout3.NormalizeCategory(range, dataValueRow, dataSource.UsesDateCategories());
				int categoryOffset = LabelLayout3.GetCategoryOffset(range, dataValueRow, minCategory, dataSource.UsesDateCategories());
				float position = (float)(slotWidth * categoryOffset);
				LabelLayout3.GetCategoryOffset(range, LabelLayout3.AlignCategory(categoryAxis.GetRange(), categoryAxis.GetBaseUnit(), (int)categoryAxis.GetMajorUnit(), dataValueRow, dataSource.UsesDateCategories()), dataValueRow, dataSource.UsesDateCategories());
				// With between-tick-mark placement, points move to the center of their slot, half
				// a slot width to the right.
				if (categoryAxis.IsBetweenTickMarks() || dataSource.IsBetweenCategories())
				{
					position += (float)(slotWidth / 2.0);
				}
				float pointX;
				if (!categoryAxis.IsReversed())
				{
					pointX = bounds.X + position;
				}
				else
				{
					pointX = bounds.X + bounds.Width - position;
				}
				// An empty point sits on the top of the nearest lower series that has a point at
				// this category, or on the baseline if there is none. With a reversed category
				// axis, the lower list is read from the opposite end because its points are
				// ordered by X.
				if (dataPoint == null || dataPoint.IsEmpty())
				{
					PointF gapPoint = new PointF(pointX, baseline);
					int previousIndex = seriesIndex;
					while (previousIndex > 0)
					{
						ArrayList lowerPoints = (ArrayList)seriesPoints[previousIndex - 1];
						int lowerPointIndex = categoryAxis.IsReversed() ? lowerPoints.Count - 1 - categoryIndex : categoryIndex;
						if (lowerPoints[lowerPointIndex] != null)
						{
							gapPoint = (PointF)lowerPoints[lowerPointIndex];
							break;
						}
						previousIndex--;
					}
					// The lowest drawn series always falls back to the baseline, whatever the loop
					// above found.
					if (seriesIndex == 0)
					{
						gapPoint = new PointF(pointX, baseline);
					}
					InsertPointSorted(gapPoint, points);
					continue;
				}
				double stackedValue = dataPoint.GetValue();
				double stackTotal = 0.0;
				// stackedValue is this series' value plus the values of every series stacked
				// beneath it, in the order given by orderedSeries.
				for (int lowerIndex = 0; lowerIndex < stackPosition; lowerIndex++)
				{
					DataPoint2 lowerPoint = ((ChartSeries2)orderedSeries[lowerIndex]).GetDataPoints().PointAt(categoryIndex);
					if (lowerPoint != null)
					{
						stackedValue += lowerPoint.GetValue();
					}
				}
				// The absolute values of all series at this category form 100%. If every value is
				// zero, the point sits on the zero line.
				for (int stackIndex = 0; stackIndex < orderedSeries.Count; stackIndex++)
				{
					DataPoint2 stackPoint = ((ChartSeries2)orderedSeries[stackIndex]).GetDataPoints().PointAt(categoryIndex);
					if (stackPoint != null)
					{
						stackTotal += Math.Abs(stackPoint.GetValue());
					}
				}
				// Pixel offset from zeroLine. With values 30 and 70, the second series stacks to
				// 100 out of a total of 100, which is 100%. On a 0..100 axis with height 200 that
				// gives 200 px, so the point is drawn at zeroLine - 200.
				float pointY = stackTotal == 0.0 ? 0f : (float)Math.Abs(stackedValue) * 100f / (float)stackTotal / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * bounds.Height;
				// Positive stacks rise away from zeroLine and non-positive stacks go the other
				// way; a reversed value axis flips both directions.
				if (valueAxis.IsReversed())
				{
					pointY = !(stackedValue <= 0.0) ? zeroLine + pointY : zeroLine - pointY;
				}
				else
				{
					pointY = !(stackedValue <= 0.0) ? zeroLine - pointY : zeroLine + pointY;
				}
				PointF pointF = new PointF(pointX, pointY);
				InsertPointSorted(pointF, points);
				// Error bars are added only for the requested series, never for the lower series
				// that is drawn with it.
				if (!currentSeries.Equals(series))
				{
					continue;
				}
				DataLabel3 errorBars = series.GetErrorBars();
				if (errorBars == null)
				{
					continue;
				}
				float plusLength = 0f;
				float minusLength = 0f;
				double barHeight;
				// Error values are converted to pixels as multiples of the major unit. With a
				// major unit of 20 and 40 px between ticks, an error of 10 becomes 20 px. Fewer
				// than two ticks gives zero-length bars.
				double tickInterval = valueAxis.MajorTicks.Count > 1 ? (double)bounds.Height / (valueAxis.MajorTicks.Count - 1) : 0d;
				switch (errorBars.GetValueType())
				{
					case LabelPosition2.Custom:
					{
						double errorValue = 0.0;
						// A value that fails to convert is logged instead of thrown. A list
						// shorter than the category index gives 0.
						try
						{
							errorValue = errorBars.GetPlusValues().Count <= categoryIndex ? 0.0 : Convert.ToDouble(errorBars.GetPlusValues()[categoryIndex]);
						}
						catch (Exception ex)
						{
							ErrorLogger.Log(ex);
						}
						barHeight = tickInterval * (errorValue / valueAxis.GetMajorUnit());
						// If the text of the number fails to parse, the length is left at 0.
						float.TryParse(barHeight.ToString(), out plusLength);
						try
						{
							errorValue = errorBars.GetMinusValues().Count <= categoryIndex ? 0.0 : Convert.ToDouble(errorBars.GetMinusValues()[categoryIndex]);
						}
						catch (Exception ex)
						{
							ErrorLogger.Log(ex);
						}
						barHeight = tickInterval * (errorValue / valueAxis.GetMajorUnit());
						float.TryParse(barHeight.ToString(), out minusLength);
						break;
					}
					case LabelPosition2.FixedValue:
						barHeight = tickInterval * (errorBars.GetValue() / valueAxis.GetMajorUnit());
						float.TryParse(barHeight.ToString(), out plusLength);
						minusLength = plusLength;
						break;
					case LabelPosition2.Percentage:
						// Percentage bars are a percent of the raw point value, not of the stacked
						// value.
						barHeight = tickInterval * (dataPoint.GetValue() / valueAxis.GetMajorUnit() * (errorBars.GetValue() / 100.0));
						float.TryParse(barHeight.ToString(), out plusLength);
						minusLength = plusLength;
						break;
					case LabelPosition2.StandardDeviation:
					{
						double deviation = 0.0;
						// Population standard deviation over all categories, with empty points
						// counted as zero, scaled by the error bar value.
						for (int devIndex = 0; devIndex < categoryCount; devIndex++)
						{
							DataPoint2 devPoint = seriesCollection.SeriesAt(dataIndex).GetDataPoints().PointAt(devIndex);
							double devValue = (devPoint != null && !devPoint.IsEmpty()) ? devPoint.GetValue() : 0.0;
							deviation += (devValue - average) * (devValue - average);
						}
						deviation = Math.Sqrt(deviation / categoryCount);
						barHeight = tickInterval * (deviation * errorBars.GetValue() / valueAxis.GetMajorUnit());
						float.TryParse(barHeight.ToString(), out plusLength);
						minusLength = plusLength;
						// This bar is centered at the series average rather than at the point, so
						// it is added here and skipped by the common AddBar below.
						float centerY = valueAxis.IsReversed() ? zeroLine + (float)(average / (maximum - minimum) * bounds.Height) : zeroLine - (float)(average / (maximum - minimum) * bounds.Height);
						PointF center = new PointF(pointF.X, centerY);
						errorBars.AddBar(center, plusLength, minusLength);
						break;
					}
					case LabelPosition2.StandardError:
						// Standard error bars use a fixed length of 1.2 tick intervals when the
						// plot is at least as wide as it is tall, and 0.8 otherwise.
						if (bounds.Height <= bounds.Width)
						{
							plusLength = (float)(tickInterval * 1.2);
						}
						else
						{
							plusLength = (float)(tickInterval * 0.8);
						}
						minusLength = plusLength;
						break;
				}
				if (errorBars.GetValueType() != LabelPosition2.StandardDeviation)
				{
					errorBars.AddBar(pointF, plusLength, minusLength);
				}
			}
			seriesPoints.Add(points);
		}
		DrawStackedBands(context, drawnSeries, seriesPoints, baseline, hasDropLines, dropLines, labelInfos, categoryAxis);
		return labelInfos;
	}

	/// <summary>
	/// Keeps the list ordered by ascending X. A point equal in X to an existing point goes after
	/// it, and null entries are passed over during the search.
	/// </summary>
	private static void InsertPointSorted(PointF point, IList points)
	{
		for (int index = 0; index < points.Count; index++)
		{
			if (points[index] != null && point.X < ((PointF)points[index]).X)
			{
				points.Insert(index, point);
				return;
			}
		}
		points.Add(point);
	}

	/// <summary>
	/// Returns the smallest rectangle around the points; an empty array gives a zero-sized
	/// rectangle at the origin.
	/// </summary>
	internal static RectangleF GetPointsBounds(PointF[] points)
	{
		float left = 0f;
		float right = 0f;
		float top = 0f;
		float bottom = 0f;
		if (points.Length > 0)
		{
			left = points[0].X;
			right = points[0].X;
			top = points[0].Y;
			bottom = points[0].Y;
		}
		for (int index = 1; index < points.Length; index++)
		{
			PointF pointF = points[index];
			if (pointF.X < left)
			{
				left = pointF.X;
			}
			if (pointF.X > right)
			{
				right = pointF.X;
			}
			if (pointF.Y < top)
			{
				top = pointF.Y;
			}
			if (pointF.Y > bottom)
			{
				bottom = pointF.Y;
			}
		}
		return new RectangleF(left, top, right - left, bottom - top);
	}

	/// <summary>
	/// Each list needs at least two points to form an area.
	/// </summary>
	private static void DrawAreaSeries(RenderContext2 context, ChartSeries2 series, IList pointLists, float baseline, bool hasDropLines, ChartDataLabels dropLines, ArrayList labelInfos, ValueAxis categoryAxis)
	{
		for (int listIndex = 0; listIndex < pointLists.Count; listIndex++)
		{
			ArrayList points = (ArrayList)pointLists[listIndex];
			if (points.Count < 2)
			{
				continue;
			}
			PointF first = (PointF)points[0];
			// The left edge is drawn separately as a vertical line from the first point down to
			// the baseline.
			LineDrawer.DrawLine(context, first.X, first.Y, first.X, baseline, series.GetLineFormat());
			// The polygon runs along the top points and then back along their baseline
			// projections. Three points p0, p1, p2 give p0, p1, p2, (x2,b), (x1,b), (x0,b).
			PointF[] polygon = new PointF[2 * points.Count];
			for (int pointIndex = 0; pointIndex < points.Count; pointIndex++)
			{
				PointF pointF = (PointF)points[pointIndex];
				polygon[pointIndex] = pointF;
				polygon[polygon.Length - 1 - pointIndex] = new PointF(pointF.X, baseline);
				// Each label entry holds the series index, the point index, the midpoint between
				// the point and the baseline, and the category axis.
				object[] labelInfo = new object[4];
				labelInfo[0] = series.GetIndex();
				labelInfo[1] = pointIndex;
				labelInfo[2] = new PointF(pointF.X, (pointF.Y + polygon[polygon.Length - 1 - pointIndex].Y) / 2f);
				labelInfo[3] = categoryAxis;
				labelInfos.Add(labelInfo);
			}
			RectangleF area = GetPointsBounds(polygon);
			// The brush is sized to the polygon's bounding box so that gradient or image fills
			// span the band.
			Brush brush = BrushFactory.CreateBrush(series.GetFillFormat(), area);
			context.FillPolygon(brush, polygon);
			context.DrawPolygon(LineDrawer.CreatePen(series.GetLineFormat()), polygon);
		}
		if (!hasDropLines)
		{
			return;
		}
		for (int listIndex = 0; listIndex < pointLists.Count; listIndex++)
		{
			ArrayList points = (ArrayList)pointLists[listIndex];
			// Drop lines are drawn only for interior points, skipping the first and last points of
			// each list.
			for (int pointIndex = 1; pointIndex < points.Count - 1; pointIndex++)
			{
				PointF pointF = (PointF)points[pointIndex];
				LineDrawer.DrawLine(context, pointF.X, pointF.Y, pointF.X, baseline, dropLines);
			}
		}
	}
}
