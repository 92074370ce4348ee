using System;
using System.Collections;
using System.Drawing;
using Spire.Presentation.Converter.Cells.Charts.Interface.Enums;

/// <summary>
/// Lays out and draws area charts
/// </summary>
internal partial struct ChartAreaLayout
{
	/// <summary>
	/// Collects the points of a 100 percent stacked area series and of the series stacked below it
	/// </summary>
	/// <param name="context">The render target</param>
	/// <param name="chart">The chart that holds the series</param>
	/// <param name="series">The series to lay out</param>
	/// <param name="plotBounds">The plot area</param>
	/// <param name="baseline">The y coordinate the areas are closed on</param>
	/// <param name="axisGroup">The axis group of the series</param>
	private static ArrayList CollectSeriesPoints(RenderContext3 context, ChartModel2 chart, ChartSeries2 series, Rectangle plotBounds, float baseline, AxisGroup axisGroup)
	{
		ArrayList labels = new ArrayList();
		ChartType_Chart chartType = ChartType_Chart.Area100PercentStacked;
		ChartBuilder seriesCollection = chart.GetSeriesCollection();

		ChartSeries2 firstSeries = seriesCollection.GetFirstSeries(axisGroup, chartType);
		if (firstSeries == null)
		{
			return labels;
		}

		ValueAxis categoryAxis;
		ValueAxis valueAxis;
		ArrayList categories;
		if (axisGroup == AxisGroup.Primary)
		{
			categoryAxis = chart.GetPrimaryCategoryAxis();
			valueAxis = chart.GetPrimaryValueAxis();
			categories = ChartLayoutHelper.BuildNestedList(seriesCollection.GetPrimaryCategories(), chart.IsDate1904());
		}
		else
		{
			categoryAxis = chart.GetSecondaryCategoryAxis();
			valueAxis = chart.GetSecondaryValueAxis();
			categories = ChartLayoutHelper.BuildNestedList(seriesCollection.GetSecondaryCategories(), chart.IsDate1904());
		}

		//Position of the zero line
		float zeroLine = 0f;
		if (valueAxis.IsReversed())
		{
			// Distance of zero from the axis maximum as a fraction of the span; for an axis from
			// -50 to 150 zero sits a quarter of the height from the top, or from the bottom when
			// the axis is reversed.
			zeroLine = plotBounds.Bottom - (float)valueAxis.GetMaximum() / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * plotBounds.Height;
		}
		else
		{
			zeroLine = plotBounds.Y + (float)valueAxis.GetMaximum() / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * plotBounds.Height;
		}

		double axisMinimum = valueAxis.GetMinimum();
		double axisMaximum = valueAxis.GetMaximum();
		bool hasDropLines = firstSeries.HasDropLines();
		LabelFormat dropLineFormat = firstSeries.GetDropLineFormat();
		int categoryCount = categories.Count;
		PairedIndex baseUnit = categoryAxis.GetBaseTimeUnit();
		int categoryMinimum = (int)categoryAxis.GetMinimum();
		int categoryMaximum = (int)categoryAxis.GetMaximum();

		int slotCount;
		// Plotting between categories needs one extra slot so that the first and last points sit
		// half a slot in from the edges.
		if (categoryAxis.IsCrossBetween() || chart.IsPlotBetweenCategories())
		{
			slotCount = ChartLabelLayout3.CalculateDateDifference(baseUnit, categoryMaximum, categoryMinimum, chart.IsDate1904()) + 1;
		}
		else
		{
			slotCount = ChartLabelLayout3.CalculateDateDifference(baseUnit, categoryMaximum, categoryMinimum, chart.IsDate1904());
		}
		// Keeps the slot width finite when the category axis has a single unit.
		if (slotCount == 0)
		{
			slotCount = 1;
		}

		double slotWidth = (double)plotBounds.Width / (double)slotCount;
		ArrayList pointLists = new ArrayList();
		IList stackedSeries = seriesCollection.GetSeries(axisGroup, new ChartType_Chart[] { chartType });

		//The series below the current one is drawn as well
		ArrayList seriesToDraw = new ArrayList();
		int seriesPosition = seriesCollection.IndexOfSeries(series, axisGroup, new ChartType_Chart[] { chartType });
		ChartSeries2 previousSeries = null;
		if (seriesPosition > 0)
		{
			previousSeries = seriesCollection.GetSeriesAt(seriesPosition - 1, axisGroup, new ChartType_Chart[] { chartType });
		}
		if (previousSeries != null)
		{
			seriesToDraw.Add(previousSeries);
		}
		seriesToDraw.Add(series);

		for (int seriesIndex = 0; seriesIndex < seriesToDraw.Count; seriesIndex++)
		{
			ChartSeries2 currentSeries = (ChartSeries2)seriesToDraw[seriesIndex];
			int stackPosition = seriesCollection.IndexOfSeries(currentSeries, axisGroup, new ChartType_Chart[] { chartType });
			int dataIndex = currentSeries.GetIndex();
			ArrayList points = new ArrayList();

			double average = 0d;
			int averagedCount = 0;
			for (int pointIndex = 0; pointIndex < categoryCount; pointIndex++)
			{
				DataPoint2 dataPoint = seriesCollection.GetSeriesByIndex(dataIndex).GetDataPoints().GetPoint(pointIndex);
				if (dataPoint != null && !dataPoint.IsEmpty())
				{
					average += dataPoint.GetValue();
					averagedCount++;
				}
			}
			if (averagedCount > 0)
			{
				average /= averagedCount;
			}

			for (int categoryIndex = 0; categoryIndex < categoryCount; categoryIndex++)
			{
				DataPoint2 dataPoint = seriesCollection.GetSeriesByIndex(dataIndex).GetDataPoints().GetPoint(categoryIndex);
				int category = int.Parse(categories[categoryIndex].ToString());
				category = ChartLabelLayout3.TruncateDateToUnit(baseUnit, category, chart.IsDate1904());
				int slot = ChartLabelLayout3.CalculateDateDifference(baseUnit, category, categoryMinimum, chart.IsDate1904());
				float offset = (float)(slotWidth * slot);
				if (categoryAxis.IsCrossBetween() || chart.IsPlotBetweenCategories())
				{
					offset += (float)(slotWidth / 2d);
				}

				float pointX;
				if (!categoryAxis.IsReversed())
				{
					pointX = plotBounds.X + offset;
				}
				else
				{
					pointX = plotBounds.X + plotBounds.Width - offset;
				}

				if (dataPoint == null || dataPoint.IsEmpty())
				{
					//Blank points rest on the nearest series below that has a point here
					PointF blankPoint = new PointF(pointX, baseline);
					// Walks back from the list directly below towards the bottom, so the nearest
					// series that has a point here wins; with nothing below the point sits on the
					// baseline.
					for (int previous = seriesIndex; previous > 0; previous--)
					{
						ArrayList previousPoints = (ArrayList)pointLists[previous - 1];
						int sameCategory = categoryAxis.IsReversed() ? previousPoints.Count - 1 - categoryIndex : categoryIndex;
						if (previousPoints[sameCategory] != null)
						{
							blankPoint = (PointF)previousPoints[sameCategory];
							break;
						}
					}
					InsertPointByX(blankPoint, points);
					continue;
				}

				double stackedValue = dataPoint.GetValue();
				// Only points of series earlier in the stack are added, so the upper edge is the
				// running sum up to and including this series.
				for (int below = 0; below < stackPosition; below++)
				{
					DataPoint2 belowPoint = ((ChartSeries2)stackedSeries[below]).GetDataPoints().GetPoint(categoryIndex);
					if (belowPoint != null)
					{
						stackedValue += belowPoint.GetValue();
					}
				}

				double total = 0d;
				for (int other = 0; other < stackedSeries.Count; other++)
				{
					DataPoint2 otherPoint = ((ChartSeries2)stackedSeries[other]).GetDataPoints().GetPoint(categoryIndex);
					if (otherPoint != null)
					{
						total += Math.Abs(otherPoint.GetValue());
					}
				}

				// Share of the category total scaled to the axis span; with an axis from 0 to 100
				// a stacked value of 30 out of a total of 120 gives 25% of the plot height. A
				// category whose points are all zero sits on the zero line.
				float pointY = total == 0d ? 0f : (float)Math.Abs(stackedValue) * 100f / (float)total / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * plotBounds.Height;
				if (valueAxis.IsReversed())
				{
					// On a reversed axis positive values grow downwards from the zero line, so the
					// signs swap with the normal case below.
					pointY = stackedValue <= 0d ? zeroLine - pointY : zeroLine + pointY;
				}
				else
				{
					pointY = stackedValue <= 0d ? zeroLine + pointY : zeroLine - pointY;
				}

				PointF areaPoint = new PointF(pointX, pointY);
				InsertPointByX(areaPoint, points);

				// The series below is laid out only to close the area and place blank points;
				// error bars belong to the requested series alone.
				if (!currentSeries.Equals(series))
				{
					continue;
				}

				#region " Error bars "

				DataLabel2 errorBars = series.GetErrorBars();
				float plusLength = 0f;
				float minusLength = 0f;
				if (errorBars != null)
				{
					double barLength;
					switch (errorBars.GetValueType())
					{
						case TabStop.Custom:
							double customValue = 0d;
							// A missing or unconvertible plus value leaves the length at zero, or
							// at the value read before, and drawing goes on.
							try
							{
								customValue = errorBars.GetPlusValues().Count <= categoryIndex ? 0d : Convert.ToDouble(errorBars.GetPlusValues()[categoryIndex]);
							}
							catch (Exception ex)
							{
								ErrorLogger.Log(ex);
							}
							// A value takes the same share of the plot height as of the axis span,
							// so a value of one major unit gives a bar one tick interval long.
							barLength = (double)plotBounds.Height / (axisMaximum - axisMinimum) * customValue;
							float.TryParse(barLength.ToString(), out plusLength);
							try
							{
								// The minus value starts from the plus value read above, so a
								// failed read reuses it.
								customValue = errorBars.GetMinusValues().Count <= categoryIndex ? 0d : Convert.ToDouble(errorBars.GetMinusValues()[categoryIndex]);
							}
							catch (Exception ex)
							{
								ErrorLogger.Log(ex);
							}
							barLength = (double)plotBounds.Height / (axisMaximum - axisMinimum) * customValue;
							float.TryParse(barLength.ToString(), out minusLength);
							break;
						case TabStop.FixedValue:
							barLength = (double)plotBounds.Height / (axisMaximum - axisMinimum) * errorBars.GetValue();
							float.TryParse(barLength.ToString(), out plusLength);
							minusLength = plusLength;
							break;
						case TabStop.Percentage:
							barLength = (double)plotBounds.Height / (axisMaximum - axisMinimum) * (dataPoint.GetValue() * (errorBars.GetValue() / 100d));
							float.TryParse(barLength.ToString(), out plusLength);
							minusLength = plusLength;
							break;
						case TabStop.StandardDeviation:
							barLength = plotBounds.Height * valueAxis.GetMajorUnit() / (axisMaximum - axisMinimum) * average * errorBars.GetValue();
							float.TryParse(barLength.ToString(), out plusLength);
							minusLength = plusLength;
							// Standard deviation bars are anchored at the series mean instead of
							// the point, so they are added here and skipped by the general call
							// below.
							float meanY = (float)(average / (axisMaximum - axisMinimum) * plotBounds.Height) - plotBounds.Y / categoryCount;
							errorBars.AddErrorBar(new PointF(areaPoint.X, meanY), plusLength, minusLength);
							break;
						case TabStop.StandardError:
							// A fixed share of one tick interval, larger when the plot is wider
							// than it is tall.
							if (plotBounds.Height <= plotBounds.Width)
							{
								plusLength = (float)(plotBounds.Height * valueAxis.GetMajorUnit() / (axisMaximum - axisMinimum) * 1.2);
							}
							else
							{
								plusLength = (float)(plotBounds.Height * valueAxis.GetMajorUnit() / (axisMaximum - axisMinimum) * 0.8);
							}
							minusLength = plusLength;
							break;
					}

					// Standard deviation bars were already added with their own anchor.
					if (errorBars.GetValueType() != TabStop.StandardDeviation)
					{
						errorBars.AddErrorBar(areaPoint, plusLength, minusLength);
					}
				}

				#endregion
			}

			pointLists.Add(points);
		}

		// Both series are drawn, with the one below first, so the requested area covers the area
		// below it.
		StackSeriesLabels(context, seriesToDraw, pointLists, baseline, hasDropLines, dropLineFormat, labels, categoryAxis);
		return labels;
	}

	/// <summary>
	/// Inserts a point into a list kept in ascending order of x
	/// </summary>
	/// <param name="point">The point to insert</param>
	/// <param name="points">The ordered points; empty entries are skipped</param>
	private static void InsertPointByX(PointF point, IList points)
	{
		if (points.Count == 0)
		{
			points.Add(point);
			return;
		}

		int index;
		// Null entries are skipped, so they never decide where the point goes.
		for (index = 0; index < points.Count; index++)
		{
			if (points[index] == null)
			{
				continue;
			}
			if (point.X < ((PointF)points[index]).X)
			{
				points.Insert(index, point);
				break;
			}
		}

		// Nothing with a larger x was found, so the point goes at the end; points with equal x
		// keep the order they came in.
		if (index == points.Count)
		{
			points.Add(point);
		}
	}

	/// <summary>
	/// Returns the smallest rectangle that holds all the points
	/// </summary>
	/// <param name="points">The points to enclose</param>
	internal static RectangleF GetBoundingRectangle(PointF[] points)
	{
		float left = 0f;
		float right = 0f;
		float top = 0f;
		float bottom = 0f;

		// An empty array gives an empty rectangle at the origin.
		if (points.Length > 0)
		{
			left = points[0].X;
			right = points[0].X;
			top = points[0].Y;
			bottom = points[0].Y;
		}

		for (int index = 1; index < points.Length; index++)
		{
			PointF point = points[index];
			if (point.X < left)
			{
				left = point.X;
			}
			if (point.X > right)
			{
				right = point.X;
			}
			if (point.Y < top)
			{
				top = point.Y;
			}
			if (point.Y > bottom)
			{
				bottom = point.Y;
			}
		}

		return new RectangleF(left, top, right - left, bottom - top);
	}

	/// <summary>
	/// Draws the areas of a series and, if requested, its drop lines
	/// </summary>
	/// <param name="context">The render target</param>
	/// <param name="series">The series whose format is used</param>
	/// <param name="pointLists">One list of area points per area</param>
	/// <param name="baseline">The y coordinate the areas are closed on</param>
	/// <param name="drawDropLines">Whether drop lines are drawn</param>
	/// <param name="dropLineFormat">The format of the drop lines</param>
	/// <param name="labels">Receives the label anchors of the points</param>
	/// <param name="axis">The axis stored with each label anchor</param>
	private static void DrawSeriesArea(RenderContext3 context, ChartSeries2 series, IList pointLists, float baseline, bool drawDropLines, LabelFormat dropLineFormat, ArrayList labels, ValueAxis axis)
	{
		for (int listIndex = 0; listIndex < pointLists.Count; listIndex++)
		{
			ArrayList areaPoints = (ArrayList)pointLists[listIndex];
			// A single point cannot form an area, so lists with fewer than two points are skipped.
			if (areaPoints.Count < 2)
			{
				continue;
			}

			PointF firstPoint = (PointF)areaPoints[0];
			// Closes the left edge down to the baseline, which the polygon outline alone leaves
			// unmarked at the first point.
			PenFactory.DrawLine(context, firstPoint.X, firstPoint.Y, firstPoint.X, baseline, series.GetLineFormat());

			//Upper edge forwards, baseline backwards
			PointF[] polygon = new PointF[2 * areaPoints.Count];
			for (int pointIndex = 0; pointIndex < areaPoints.Count; pointIndex++)
			{
				PointF areaPoint = (PointF)areaPoints[pointIndex];
				polygon[pointIndex] = areaPoint;
				// Mirrors each point onto the baseline from the end of the array, so the polygon
				// runs along the top and returns along the base without crossing itself.
				polygon[polygon.Length - 1 - pointIndex] = new PointF(areaPoint.X, baseline);

				object[] label = new object[4];
				label[0] = series.GetIndex();
				label[1] = pointIndex;
				// The anchor lies halfway between the point and the baseline, so the label sits in
				// the middle of the filled band.
				label[2] = new PointF(areaPoint.X, (areaPoint.Y + polygon[polygon.Length - 1 - pointIndex].Y) / 2f);
				label[3] = axis;
				labels.Add(label);
			}

			RectangleF bounds = GetBoundingRectangle(polygon);
			Brush fill = BrushFactory.CreateBrush(series.GetFillFormat(), bounds);
			context.FillPolygon(fill, polygon);
			context.DrawPolygon(PenFactory.CreatePen(series.GetLineFormat()), polygon);
		}

		if (!drawDropLines)
		{
			return;
		}

		for (int listIndex = 0; listIndex < pointLists.Count; listIndex++)
		{
			ArrayList areaPoints = (ArrayList)pointLists[listIndex];
			// The first and last points are left out, since the area outline already draws the
			// edges there.
			for (int pointIndex = 1; pointIndex < areaPoints.Count - 1; pointIndex++)
			{
				PointF dropPoint = (PointF)areaPoints[pointIndex];
				PenFactory.DrawLine(context, dropPoint.X, dropPoint.Y, dropPoint.X, baseline, dropLineFormat);
			}
		}
	}
}
