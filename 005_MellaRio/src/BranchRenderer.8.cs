/*
 * Draws one bar per data point for each visible series of a chart whose category axis is a date
 * scale, placing each bar by how many base-scale units its date lies past the axis minimum. The
 * method first divides the plot width into date slots, then walks series and points in an order
 * set by the rotation angle and the reverse flags. For every point it asks
 * ChartLayout2.ComputeBarPoints for two outlines, one at the origin and one at the scaled value,
 * and collects a label anchor. After each series, SplitCurveSegments draws the gathered outlines
 * and ChartLayout2.PositionLabels places the labels, and both lists are then cleared for the next
 * series.
 */
using System.Collections;
using System.Drawing;

internal partial struct BranchRenderer
{
	/// <summary>
	/// The origin is passed unchanged to every ComputeBarPoints call, and baseValue is the value
	/// from which each bar's length is measured.
	/// </summary>
	private static void DrawDateSeries(RenderContext2 context, ChartModel4 model, float origin, double baseValue)
	{
		SeriesCollection seriesCollection = model.GetSeriesCollection();
		ChartSeries2 valueAxis = model.GetValueAxis();
		ChartSeries2 categoryAxis = model.GetCategoryAxis();
		// Percent settings become fractions, so a bar width of 50 gives 0.5.
		float widthRatio = model.GetBarWidthPercent() / 100f;
		float gapRatio = model.GetGapPercent() / 100f;
		ArrayList labels = new ArrayList();
		AxisScale2 baseScale = categoryAxis.GetBaseScale();
		int minimum = (int)categoryAxis.GetMinimum();
		int maximum = (int)categoryAxis.GetMaximum();
		int categoryCount = 0;
		// The slot count comes from the span between axis minimum and maximum in base-scale units.
		// If the categories are not between ticks, a span of 4 gives 4 slots and a span of 0 is
		// raised to 1 to avoid dividing by zero. If they are between, a span of 4 gives 5 slots.
		bool betweenCategories = categoryAxis.IsBetweenCategories() || model.IsCrossBetween();
		if (!betweenCategories)
		{
			categoryCount = ChartRenderer4.GetDateDifference(baseScale, maximum, minimum, model.IsDate1904());
			if (categoryCount == 0)
			{
				categoryCount = 1;
			}
		}
		else
		{
			categoryCount = ChartRenderer4.GetDateDifference(baseScale, maximum, minimum, model.IsDate1904()) + 1;
		}
		// For a plot 500 wide with 5 slots, each slot is 100 wide.
		float categoryWidth = model.GetPlotArea().GetWidth() / categoryCount;
		// With a width fraction of 0.5 and a gap fraction of 1.5, the bar is 100 * 0.5 / 2.5 = 20
		// wide.
		float barWidth = categoryWidth * widthRatio / (1f + gapRatio);
		ArrayList segments = new ArrayList();
		IList seriesList = seriesCollection.GetVisibleSeries();
		// Nested category lists are flattened into a single list, and its length sets how many
		// points each series is asked for.
		ArrayList categories = AxisTickCalculator.FlattenNestedLists((IList)model.GetSeriesCollection().GetCategories(), model.IsDate1904());
		int pointCount = categories.Count;
		int rotation = model.GetRotation();

		// Rotations from 0 to 90 and from 180 to 270 go through this branch. Angles from 90 to 180
		// and from 270 to 360 use the second branch, and any angle outside 0 to 360 draws nothing.
		if ((rotation >= 0 && rotation < 90) || (rotation >= 180 && rotation < 270))
		{
			for (int seriesIndex = 0; seriesIndex < seriesList.Count; seriesIndex++)
			{
				// At angles from 0 to 90 the series are drawn last to first. From 180 to 270 the
				// order is flipped back, and a reversed category option flips it once more.
				int seriesPosition = seriesList.Count - 1 - seriesIndex;
				if (rotation >= 180 && rotation < 270)
				{
					seriesPosition = seriesList.Count - 1 - seriesPosition;
				}
				if (model.GetCategoryOptions().IsReversed())
				{
					seriesPosition = seriesList.Count - 1 - seriesPosition;
				}
				ChartModel3 series = (ChartModel3)seriesList[seriesPosition];
				int seriesNumber = series.GetIndex();
				DataPointCollection2 points = series.GetPoints();
				DataPoint3 lastPoint = null;
				for (int index = 0; index < pointCount; index++)
				{
					int categoryIndex = index;
					if (rotation >= 180 && rotation < 270)
					{
						// From 180 to 270 the points are visited from the last category to the
						// first.
						categoryIndex = pointCount - 1 - categoryIndex;
					}
					// Each category is parsed as an integer date serial, so a category that is not
					// an integer string throws here.
					int category = int.Parse(categories[categoryAxis.IsReversed() ? pointCount - 1 - categoryIndex : categoryIndex].ToString());
					category = ChartRenderer4.TruncateDatePart(baseScale, category, model.IsDate1904());
					// The offset counts base-scale units from the axis minimum and picks the date
					// slot.
					int dayOffset = ChartRenderer4.GetDateDifference(baseScale, category, (int)categoryAxis.GetMinimum(), model.IsDate1904());
					if (categoryAxis.IsReversed())
					{
						// A reversed axis mirrors the offset. With 5 between-category slots, an
						// offset of 1 becomes 4 - 1 = 3.
						dayOffset = (betweenCategories ? categoryCount - 1 : categoryCount) - dayOffset;
					}
					float categoryPosition = model.GetPlotArea().GetLeft() + (float)(categoryWidth * dayOffset);
					if (betweenCategories)
					{
						// Between-category bars sit at the middle of their slot, not on its left
						// edge.
						categoryPosition += categoryWidth / 2f;
					}
					int pointIndex = categoryIndex;
					// A reversed category axis reads points from the opposite end, and the
					// position above follows that point's date, mirrored.
					if (categoryAxis.IsReversed())
					{
						pointIndex = pointCount - 1 - categoryIndex;
					}
					DataPoint3 point = points.GetAt(pointIndex);
					// A null or empty point is drawn with value 0 and does not become lastPoint.
					double value = 0d;
					if (point != null && !point.IsEmpty())
					{
						value = point.GetValue();
						lastPoint = point;
					}
					// The length is the value's distance from baseValue as a fraction of the axis
					// range, scaled to plot height. With a base of 0, a value of 50, an axis from
					// 0 to 100 and a height of 200, this gives -100.
					float length = (float)(baseValue - value) / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * model.GetPlotArea().GetHeight();
					if (valueAxis.IsReversed())
					{
						length = -length;
					}
					// Each point adds two outlines, a zero-length one at the origin and one of the
					// computed length, so the list holds one pair per point.
					PointF[] inner = ChartLayout2.ComputeBarPoints(context, model, origin, 0f, categoryPosition, barWidth, seriesNumber + 1, seriesList.Count);
					segments.Add(inner);
					PointF[] outer = ChartLayout2.ComputeBarPoints(context, model, origin, length, categoryPosition, barWidth, seriesNumber + 1, seriesList.Count);
					segments.Add(outer);
					// Null or empty points still add their outlines, but they get no label.
					if (point == null || point.IsEmpty())
					{
						continue;
					}
					// A series with a single label gets one label only, built at point index 0. It
					// is centred on the plot and sits at the middle value, which is the middle
					// point for an odd count or the average of points 2 and 1 for a count of 4.
					if (series.HasSingleLabel())
					{
						if (pointIndex != 0)
						{
							continue;
						}
						float center = model.GetPlotArea().GetWidth() / 2f;
						center = model.GetPlotArea().GetLeft() + center;
						double middleValue = 0d;
						if (pointCount % 2 != 0)
						{
							DataPoint3 middlePoint = points.GetAt(pointCount / 2);
							middleValue = middlePoint != null ? middlePoint.GetValue() : 0d;
						}
						else
						{
							DataPoint3 upper = points.GetAt(pointCount / 2);
							DataPoint3 lower = points.GetAt(pointCount / 2 - 1);
							middleValue = ((upper != null ? upper.GetValue() : 0d) + (lower != null ? lower.GetValue() : 0d)) / 2d;
						}
						float middleLength = (float)(baseValue - middleValue) / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * model.GetPlotArea().GetHeight();
						if (valueAxis.IsReversed())
						{
							middleLength = -middleLength;
						}
						PointF[] middleInner = ChartLayout2.ComputeBarPoints(context, model, origin, 0f, center, barWidth, seriesNumber + 1, seriesList.Count);
						PointF[] middleOuter = ChartLayout2.ComputeBarPoints(context, model, origin, middleLength, center, barWidth, seriesNumber + 1, seriesList.Count);
						PointF middleLabel = new PointF(0f, 0f);
						// The label sits halfway between matching corners of the two outlines:
						// corner 0 at angles below 90, and corner 1 from 180 to 270.
						if (rotation < 90 || rotation >= 270)
						{
							middleLabel.X = (middleInner[0].X + middleOuter[0].X) / 2f;
							middleLabel.Y = (middleInner[0].Y + middleOuter[0].Y) / 2f;
						}
						else
						{
							middleLabel.X = (middleInner[1].X + middleOuter[1].X) / 2f;
							middleLabel.Y = (middleInner[1].Y + middleOuter[1].Y) / 2f;
						}
						labels.Add(new object[] { seriesNumber, pointIndex, middleLabel });
					}
					else
					{
						PointF labelPoint = new PointF(0f, 0f);
						if (rotation < 90 || rotation >= 270)
						{
							labelPoint.X = (inner[0].X + outer[0].X) / 2f;
							labelPoint.Y = (inner[0].Y + outer[0].Y) / 2f;
						}
						else
						{
							labelPoint.X = (inner[1].X + outer[1].X) / 2f;
							labelPoint.Y = (inner[1].Y + outer[1].Y) / 2f;
						}
						labels.Add(new object[] { seriesNumber, pointIndex, labelPoint });
					}
				}
				// lastPoint is the last non-empty point visited, or null if every point was empty.
				// The segment and label lists are cleared so that each series is drawn and
				// labelled on its own.
				SplitCurveSegments(context, model, lastPoint, (IList)segments);
				segments.Clear();
				ChartLayout2.PositionLabels(context, model, labels);
				labels.Clear();
			}
		}
		else if ((rotation >= 90 && rotation < 180) || (rotation >= 270 && rotation < 360))
		{
			for (int seriesIndex = 0; seriesIndex < seriesList.Count; seriesIndex++)
			{
				// Here series are drawn first to last, reversed from 270 to 360 and flipped again
				// by a reversed category option.
				int seriesPosition = seriesIndex;
				if (rotation >= 270 && rotation < 360)
				{
					seriesPosition = seriesList.Count - 1 - seriesPosition;
				}
				if (model.GetCategoryOptions().IsReversed())
				{
					seriesPosition = seriesList.Count - 1 - seriesPosition;
				}
				ChartModel3 series = (ChartModel3)seriesList[seriesPosition];
				int seriesNumber = series.GetIndex();
				DataPointCollection2 points = series.GetPoints();
				DataPoint3 lastPoint = null;
				for (int index = 0; index < pointCount; index++)
				{
					int categoryIndex = index;
					if (rotation >= 270 && rotation < 360)
					{
						// From 270 to 360 the points are visited from the last category to the
						// first.
						categoryIndex = pointCount - 1 - categoryIndex;
					}
					int category = int.Parse(categories[categoryAxis.IsReversed() ? pointCount - 1 - categoryIndex : categoryIndex].ToString());
					category = ChartRenderer4.TruncateDatePart(baseScale, category, model.IsDate1904());
					int dayOffset = ChartRenderer4.GetDateDifference(baseScale, category, (int)categoryAxis.GetMinimum(), model.IsDate1904());
					if (categoryAxis.IsReversed())
					{
						dayOffset = (betweenCategories ? categoryCount - 1 : categoryCount) - dayOffset;
					}
					float categoryPosition = model.GetPlotArea().GetLeft() + (float)(categoryWidth * dayOffset);
					if (betweenCategories)
					{
						categoryPosition += categoryWidth / 2f;
					}
					int pointIndex = categoryIndex;
					if (categoryAxis.IsReversed())
					{
						pointIndex = pointCount - 1 - categoryIndex;
					}
					DataPoint3 point = points.GetAt(pointIndex);
					// In this branch a non-null point that is empty keeps its own value for the
					// bar length, while the first branch uses 0 for it. It still does not become
					// lastPoint.
					double value = point != null ? point.GetValue() : 0d;
					if (point != null && !point.IsEmpty())
					{
						value = point.GetValue();
						lastPoint = point;
					}
					float length = (float)(baseValue - value) / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * model.GetPlotArea().GetHeight();
					if (valueAxis.IsReversed())
					{
						length = -length;
					}
					PointF[] inner = ChartLayout2.ComputeBarPoints(context, model, origin, 0f, categoryPosition, barWidth, seriesNumber + 1, seriesList.Count);
					segments.Add(inner);
					PointF[] outer = ChartLayout2.ComputeBarPoints(context, model, origin, length, categoryPosition, barWidth, seriesNumber + 1, seriesList.Count);
					segments.Add(outer);
					// As in the first branch, null or empty points keep their outlines but add no
					// label.
					if (point == null || point.IsEmpty())
					{
						continue;
					}
					if (series.HasSingleLabel())
					{
						if (pointIndex != 0)
						{
							continue;
						}
						float center = model.GetPlotArea().GetWidth() / 2f;
						center = model.GetPlotArea().GetLeft() + center;
						double middleValue = 0d;
						if (pointCount % 2 != 0)
						{
							DataPoint3 middlePoint = points.GetAt(pointCount / 2);
							middleValue = middlePoint != null ? middlePoint.GetValue() : 0d;
						}
						else
						{
							DataPoint3 upper = points.GetAt(pointCount / 2);
							DataPoint3 lower = points.GetAt(pointCount / 2 - 1);
							middleValue = ((upper != null ? upper.GetValue() : 0d) + (lower != null ? lower.GetValue() : 0d)) / 2d;
						}
						float middleLength = (float)(baseValue - middleValue) / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * model.GetPlotArea().GetHeight();
						if (valueAxis.IsReversed())
						{
							middleLength = -middleLength;
						}
						PointF[] middleInner = ChartLayout2.ComputeBarPoints(context, model, origin, 0f, center, barWidth, seriesNumber + 1, seriesList.Count);
						PointF[] middleOuter = ChartLayout2.ComputeBarPoints(context, model, origin, middleLength, center, barWidth, seriesNumber + 1, seriesList.Count);
						PointF middleLabel = new PointF(0f, 0f);
						// In this branch, angles from 270 to 360 use corner 0 and angles from 90
						// to 180 use corner 1.
						if (rotation < 90 || rotation >= 270)
						{
							middleLabel.X = (middleInner[0].X + middleOuter[0].X) / 2f;
							middleLabel.Y = (middleInner[0].Y + middleOuter[0].Y) / 2f;
						}
						else
						{
							middleLabel.X = (middleInner[1].X + middleOuter[1].X) / 2f;
							middleLabel.Y = (middleInner[1].Y + middleOuter[1].Y) / 2f;
						}
						labels.Add(new object[] { seriesNumber, pointIndex, middleLabel });
					}
					else
					{
						PointF labelPoint = new PointF(0f, 0f);
						if (rotation < 90 || rotation >= 270)
						{
							labelPoint.X = (inner[0].X + outer[0].X) / 2f;
							labelPoint.Y = (inner[0].Y + outer[0].Y) / 2f;
						}
						else
						{
							labelPoint.X = (inner[1].X + outer[1].X) / 2f;
							labelPoint.Y = (inner[1].Y + outer[1].Y) / 2f;
						}
						labels.Add(new object[] { seriesNumber, pointIndex, labelPoint });
					}
				}
				// Each series is drawn and labelled before the lists are emptied for the next one.
				SplitCurveSegments(context, model, lastPoint, (IList)segments);
				segments.Clear();
				ChartLayout2.PositionLabels(context, model, labels);
				labels.Clear();
			}
		}
	}
}
