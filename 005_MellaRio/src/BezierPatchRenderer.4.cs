/*
 * Builds the screen geometry for one series of a percent-stacked area chart, where each point's
 * height is its running stack sum taken as a percentage of the category's total absolute value.
 * BuildSeries makes a point list for the requested series and, when one exists, for the series
 * just below it in the stack. It records error bars for the requested series and passes the lists
 * to DrawTreeConnectors, which fills the returned list. DrawAreaSegments turns a point list into
 * baseline-closed polygons, label anchors and drop lines inside a clip it saves and restores.
 * GetBounds gives an integer-aligned bounding box of a point array.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial struct BezierPatchRenderer
{
	private static ArrayList BuildSeries(RenderContext2 context, ChartModel chart, DataSeries series, Rectangle plotArea, float baseline, LegendPosition axisGroup)
	{
		ArrayList result = new ArrayList();
		TokenKind areaKind = TokenKind.Area;
		SeriesCollection2 allSeries = chart.GetSeriesCollection();
		// With no area series on this axis group there is nothing to stack, so an empty result is
		// returned before any scale is read.
		DataSeries firstSeries = chart.GetSeriesCollection().FindFirst(axisGroup, areaKind);
		if (firstSeries == null)
		{
			return result;
		}

		AxisScale categoryScale;
		AxisScale valueScale;
		ArrayList categories;
		if (axisGroup != LegendPosition.Secondary)
		{
			categoryScale = chart.GetPrimaryCategoryScale();
			valueScale = chart.GetPrimaryValueScale();
			categories = AxisLabelLayout.CollectDescendants(chart.GetSeriesCollection().GetPrimaryCategories(), chart.IsDate1904());
		}
		else
		{
			categoryScale = chart.GetSecondaryCategoryScale();
			valueScale = chart.GetSecondaryValueScale();
			categories = AxisLabelLayout.CollectDescendants(chart.GetSeriesCollection().GetSecondaryCategories(), chart.IsDate1904());
		}

		// Pixel row of value zero, measured from the top edge, or from the bottom when the scale
		// is reversed. With range 0..100 and height 200 it falls at plotArea.Y + 200; with range
		// -50..100 it falls about 133 pixels from that edge.
		float zeroLine;
		if (valueScale.IsReversed())
		{
			zeroLine = plotArea.Bottom - (float)valueScale.GetMaximum() / (float)(valueScale.GetMaximum() - valueScale.GetMinimum()) * plotArea.Height;
		}
		else
		{
			zeroLine = plotArea.Y + (float)valueScale.GetMaximum() / (float)(valueScale.GetMaximum() - valueScale.GetMinimum()) * plotArea.Height;
		}

		bool hasDropLines = firstSeries.HasDropLines();
		ArrowLineStyle dropLines = firstSeries.GetDropLines();
		int categoryCount = categories.Count;
		AxisScale2 baseUnit = categoryScale.GetBaseUnit();
		int minimum = (int)categoryScale.GetMinimum();
		int maximum = (int)categoryScale.GetMaximum();

		// Between-category placement needs one extra slot so each category sits in its own centred
		// cell. Otherwise the span itself is used, forced to at least 1 so the division for
		// slotWidth stays finite.
		int slotCount;
		if (categoryScale.IsBetweenCategories() || chart.CrossesBetweenCategories())
		{
			slotCount = LabelLayout2.DateDifference(baseUnit, maximum, minimum, chart.IsDate1904()) + 1;
		}
		else
		{
			slotCount = LabelLayout2.DateDifference(baseUnit, maximum, minimum, chart.IsDate1904());
			if (slotCount == 0)
			{
				slotCount = 1;
			}
		}

		double slotWidth = (double)plotArea.Width / (double)slotCount;
		ArrayList outlines = new ArrayList();
		IList stackedSeries = allSeries.GetSeries(axisGroup, new TokenKind[] { areaKind });
		ArrayList seriesToDraw = new ArrayList();
		int seriesPosition = allSeries.IndexOf(series, axisGroup, new TokenKind[] { areaKind });
		// The series directly below in stack order is drawn too, so that its top edge can serve as
		// this area's lower boundary.
		DataSeries previousSeries = null;
		if (seriesPosition > 0)
		{
			previousSeries = allSeries.GetSeriesAt(seriesPosition - 1, axisGroup, new TokenKind[] { areaKind });
		}
		if (previousSeries != null)
		{
			seriesToDraw.Add(previousSeries);
		}
		seriesToDraw.Add(series);

		for (int seriesIndex = 0; seriesIndex < seriesToDraw.Count; seriesIndex++)
		{
			DataSeries current = (DataSeries)seriesToDraw[seriesIndex];
			int stackPosition = allSeries.IndexOf(current, axisGroup, new TokenKind[] { areaKind });
			int currentIndex = current.GetIndex();
			ArrayList points = new ArrayList();

			for (int pointIndex = 0; pointIndex < categoryCount; pointIndex++)
			{
				// Points are looked up by the series' own index, while stackPosition gives its
				// place among the area series of this axis group.
				DataPoint2 dataPoint = allSeries.GetSeriesByIndex(currentIndex).GetPoints().GetPoint(pointIndex);
				int category = int.Parse(categories[pointIndex].ToString());
				category = LabelLayout2.ResolveDatePeriodStart(baseUnit, category, chart.IsDate1904());
				int offset = LabelLayout2.DateDifference(baseUnit, category, minimum, chart.IsDate1904());
				float position = (float)(slotWidth * offset);
				if (categoryScale.IsBetweenCategories() || chart.CrossesBetweenCategories())
				{
					position += (float)(slotWidth / 2d);
				}

				float x;
				if (!categoryScale.IsReversed())
				{
					x = plotArea.X + position;
				}
				else
				{
					x = plotArea.X + plotArea.Width - position;
				}

				// A missing value is pinned to the baseline and appended without the X-sorted
				// insert used for real points.
				if (dataPoint == null)
				{
					points.Add(new PointF(x, baseline));
					continue;
				}

				double value = dataPoint.GetValue();
				double stackedValue = value;
				double total = 0d;
				// Running sum of this series and every area series under it. A second loop then
				// adds the absolute values of all stacked series at this category to form the 100
				// percent total.
				for (int below = 0; below < stackPosition; below++)
				{
					DataPoint2 belowPoint = ((DataSeries)stackedSeries[below]).GetPoints().GetPoint(pointIndex);
					if (belowPoint != null)
					{
						stackedValue += belowPoint.GetValue();
					}
				}
				for (int stacked = 0; stacked < stackedSeries.Count; stacked++)
				{
					DataPoint2 stackedPoint = ((DataSeries)stackedSeries[stacked]).GetPoints().GetPoint(pointIndex);
					if (stackedPoint != null)
					{
						total += Math.Abs(stackedPoint.GetValue());
					}
				}

				// Example: value 30 over 20 below gives 50. With total 100, range 0..100 and
				// height 200, height = 50*100/100/100*200 = 100 pixels. A zero total leaves the
				// point on the zero line.
				float height = 0f;
				if (total != 0d)
				{
					height = (float)Math.Abs(stackedValue) * 100f / (float)total / (float)(valueScale.GetMaximum() - valueScale.GetMinimum()) * plotArea.Height;
				}

				float y;
				if (valueScale.IsReversed())
				{
					y = stackedValue <= 0d ? zeroLine - height : zeroLine + height;
				}
				else
				{
					y = stackedValue <= 0d ? zeroLine + height : zeroLine - height;
				}

				PointF point = new PointF(x, y);
				// Keeps the list ordered by ascending X, which matters when the category axis is
				// reversed. A point with the same X as an existing one goes after it.
				if (points.Count == 0)
				{
					points.Add(point);
				}
				else
				{
					int insertAt = 0;
					for (; insertAt < points.Count; insertAt++)
					{
						if (points[insertAt] != null && point.X < ((PointF)points[insertAt]).X)
						{
							points.Insert(insertAt, point);
							break;
						}
					}
					if (insertAt == points.Count)
					{
						points.Add(point);
					}
				}

				// Error bars belong only to the requested series, not to the series drawn beneath
				// it.
				if (!current.Equals(series))
				{
					continue;
				}

				SeriesErrorBars errorBars = series.GetErrorBars();
				double plus = 0d;
				double minus = 0d;
				float plusHeight = 0f;
				float minusHeight = 0f;
				if (errorBars != null)
				{
					switch (errorBars.GetErrorType())
					{
						case LabelMode.Custom:
							plus = errorBars.GetPlusValues().Count > pointIndex ? errorBars.ToDouble(errorBars.GetPlusValues()[pointIndex]) : 0d;
							minus = errorBars.GetMinusValues().Count > pointIndex ? errorBars.ToDouble(errorBars.GetMinusValues()[pointIndex]) : 0d;
							break;
						case LabelMode.FixedValue:
							plus = errorBars.GetAmount();
							minus = plus;
							break;
						case LabelMode.Percentage:
							plus = errorBars.GetAmount() * Math.Abs(value) / 100d;
							minus = plus;
							break;
					}
					// Error amounts are turned into percent of the same total as the point, so the
					// bars match the scaled height. A zero total gives zero here.
					minus = total != 0d ? minus * 100d / total : 0d;
					plus = total != 0d ? plus * 100d / total : 0d;
					plusHeight = (float)plus / (float)(valueScale.GetMaximum() - valueScale.GetMinimum()) * plotArea.Height;
					minusHeight = (float)minus / (float)(valueScale.GetMaximum() - valueScale.GetMinimum()) * plotArea.Height;
					errorBars.AddBar(point, plusHeight, minusHeight);
				}
			}

			outlines.Add(points);
		}

		DrawTreeConnectors(context, seriesToDraw, outlines, baseline, hasDropLines, dropLines, result, categoryScale, plotArea);
		return result;
	}

	/// <summary>
	/// Returns a rectangle whose corner is truncated to whole pixels and whose size is rounded up,
	/// never narrower or shorter than 1. X values 2.7 and 5.2 give left 2 and width ceil(3.2) = 4.
	/// An empty array yields (0, 0, 1, 1).
	/// </summary>
	internal static RectangleF GetBounds(PointF[] points)
	{
		float minX = 0f;
		float maxX = 0f;
		float minY = 0f;
		float maxY = 0f;
		if (points.Length > 0)
		{
			minX = points[0].X;
			maxX = points[0].X;
			minY = points[0].Y;
			maxY = points[0].Y;
		}

		for (int index = 1; index < points.Length; index++)
		{
			PointF point = points[index];
			if (point.X < minX)
			{
				minX = point.X;
			}
			if (point.X > maxX)
			{
				maxX = point.X;
			}
			if (point.Y < minY)
			{
				minY = point.Y;
			}
			if (point.Y > maxY)
			{
				maxY = point.Y;
			}
		}

		float left = (int)minX;
		float top = (int)minY;
		float width = (int)Math.Ceiling((double)(maxX - left));
		if (width == 0f)
		{
			width = 1f;
		}
		float height = (int)Math.Ceiling((double)(maxY - top));
		if (height == 0f)
		{
			height = 1f;
		}
		return new RectangleF(left, top, width, height);
	}

	private static void DrawAreaSegments(RenderContext2 context, DataSeries series, IList points, ArrayList blankIndices, float baseline, bool hasDropLines, ArrowLineStyle dropLines, ArrayList labels, AxisScale categoryScale, Rectangle plotArea)
	{
		// A single point cannot form an area. Returning here also skips the clip change, so there
		// is no state left to restore.
		if (points.Count < 2)
		{
			return;
		}

		// The clip starts one pixel below the plot top and is one pixel taller, so it reaches one
		// row past the bottom edge.
		Rectangle clip = new Rectangle(plotArea.X, plotArea.Y + 1, plotArea.Width, plotArea.Height + 1);
		GraphicsState state = context.SaveState();
		context.ResetClip();
		context.SetClip(clip);

		if (series.HasSingleLabel())
		{
			PointF labelPosition = PointF.Empty;
			// A single label sits midway between the curve and the baseline at the centre of the
			// points. With 4 points, points 1 and 2 are averaged.
			if (points.Count % 2 != 0)
			{
				PointF middle = (PointF)points[points.Count / 2];
				labelPosition = new PointF(middle.X, (middle.Y + baseline) / 2f);
			}
			else
			{
				PointF right = (PointF)points[points.Count / 2];
				PointF left = (PointF)points[points.Count / 2 - 1];
				labelPosition.X = (right.X + left.X) / 2f;
				labelPosition.Y = ((right.Y + baseline) / 2f + (left.Y + baseline) / 2f) / 2f;
			}
			if (series.GetDataLabels().GetLabel(0) != null)
			{
				labels.Add(new object[] { series.GetIndex(), 0, labelPosition, categoryScale });
			}
		}
		else
		{
			for (int index = 0; index < points.Count; index++)
			{
				PointF point = (PointF)points[index];
				if (ContainsValue(index, blankIndices) || series.GetDataLabels().GetLabel(index) == null)
				{
					continue;
				}
				labels.Add(new object[] { series.GetIndex(), index, new PointF(point.X, (point.Y + baseline) / 2f), categoryScale });
			}
		}

		// Blank indices split the curve. Each run of two or more consecutive non-blank points
		// becomes its own polygon, and the final point also closes the run.
		ArrayList segment = new ArrayList();
		for (int index = 0; index < points.Count; index++)
		{
			PointF point = (PointF)points[index];
			bool isBlank = ContainsValue(index, blankIndices);
			if (!isBlank && index != points.Count - 1)
			{
				segment.Add(point);
				continue;
			}
			if (!isBlank)
			{
				segment.Add(point);
			}

			if (segment.Count > 1)
			{
				// The top edge runs forward and the baseline copies run backward. Points p0, p1,
				// p2 give p0, p1, p2, (x2, b), (x1, b), (x0, b).
				PointF[] polygon = new PointF[2 * segment.Count];
				for (int corner = 0; corner < segment.Count; corner++)
				{
					PointF top = (PointF)segment[corner];
					polygon[corner] = top;
					polygon[polygon.Length - 1 - corner] = new PointF(top.X, baseline);
				}
				GraphicsPath path = new GraphicsPath();
				path.AddPolygon(polygon);
				series.GetFillPaths().AddPath(path);
				series.GetOutlinePaths().AddPath(path);
				PointF first = polygon[0];
				// The outline also gets an explicit vertical line from the first point down to the
				// baseline.
				series.GetOutlinePaths().AddLine(first.X, first.Y, first.X, baseline);
			}
			segment = new ArrayList();
		}

		if (hasDropLines)
		{
			// The first and last points get no drop line, because they already meet the area's
			// left and right edges.
			for (int index = 1; index < points.Count - 1; index++)
			{
				PointF point = (PointF)points[index];
				if (!ContainsValue(index, blankIndices))
				{
					dropLines.AddLine(point.X, point.Y, point.X, baseline);
				}
			}
		}

		context.RestoreState(state);
	}

	/// <summary>
	/// Linear search that unboxes each entry as int, so the list must hold only boxed ints.
	/// </summary>
	private static bool ContainsValue(int value, ArrayList values)
	{
		for (int index = 0; index < values.Count; index++)
		{
			if ((int)values[index] == value)
			{
				return true;
			}
		}
		return false;
	}
}
