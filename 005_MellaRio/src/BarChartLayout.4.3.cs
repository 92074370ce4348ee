/*
 * Lays out and paints stacked area series whose heights are each point's share of the absolute
 * total across all area series on one axis group. BuildSeriesLayout computes screen points for the
 * requested series and the series just before it. Both point lists are kept ordered by X through
 * InsertSorted, and error bars are recorded for the requested series only. The lists then go to
 * DrawConnectors. DrawSeries fills each run of non-gap points down to a base line, queues label
 * positions in the caller's list, and draws drop lines, restoring the saved graphics state at the
 * end.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial struct BarChartLayout
{
	/// <summary>
	/// Returns the label list that DrawConnectors fills; it stays empty when the axis group has no
	/// area series.
	/// </summary>
	private static ArrayList BuildSeriesLayout(RenderContext context, LayoutContext layout, ChartData series, Rectangle bounds, float baseY, ScaleMode scaleMode)
	{
		ArrayList labelInfos = new ArrayList();
		TokenKind kind = TokenKind.Area;
		SeriesCollection collection = layout.GetSeriesCollection();
		ChartData firstSeries = layout.GetSeriesCollection().FindFirst(scaleMode, kind);
		if (firstSeries == null)
		{
			return labelInfos;
		}

		AxisRange categoryRange;
		AxisRange valueRange;
		ArrayList categories;
		// Any scale mode other than Secondary uses the primary ranges and categories.
		if (scaleMode != ScaleMode.Secondary)
		{
			categoryRange = layout.GetCategoryRange();
			valueRange = layout.GetValueRange();
			categories = ArrangeLayoutHelper.FlattenNodes((IList)layout.GetSeriesCollection().GetCategories(), layout.IsReversed());
		}
		else
		{
			categoryRange = layout.GetSecondaryCategoryRange();
			valueRange = layout.GetSecondaryValueRange();
			categories = ArrangeLayoutHelper.FlattenNodes((IList)layout.GetSeriesCollection().GetSecondaryCategories(), layout.IsReversed());
		}

		// Y pixel of value zero, measured max/(max-min) of the height from the top, or from the
		// bottom when the value axis is reversed. Example: min -100, max 100, height 200 gives
		// bounds.Y + 100.
		float zeroY;
		if (valueRange.IsReversed())
		{
			zeroY = bounds.Bottom - (float)valueRange.GetMaximum() / (float)(valueRange.GetMaximum() - valueRange.GetMinimum()) * bounds.Height;
		}
		else
		{
			zeroY = bounds.Y + (float)valueRange.GetMaximum() / (float)(valueRange.GetMaximum() - valueRange.GetMinimum()) * bounds.Height;
		}

		bool hasDropLines = firstSeries.HasDropLines();
		ValueList dropLineFormat = firstSeries.GetDropLineFormat();
		int categoryCount = categories.Count;
		ScaleInfo scale = categoryRange.GetScale();
		int minimum = (int)categoryRange.GetMinimum();
		int maximum = (int)categoryRange.GetMaximum();

		// Categories placed between ticks get one extra slot so each sits in a slot's centre.
		// Otherwise the slot count is forced to at least 1 so slotWidth never divides by zero.
		int slotCount;
		if (categoryRange.CrossesBetween() || layout.IsBetweenCategories())
		{
			slotCount = Arithmetic.StepsBetween(scale, maximum, minimum, layout.IsReversed()) + 1;
		}
		else
		{
			slotCount = Arithmetic.StepsBetween(scale, maximum, minimum, layout.IsReversed());
			if (slotCount == 0)
			{
				slotCount = 1;
			}
		}

		// Example: width 300, three steps, between-categories gives 4 slots of 75. A category one
		// step from the minimum then lands at 75 + 37.5 = 112.5.
		double slotWidth = (double)bounds.Width / (double)slotCount;
		ArrayList pointLists = new ArrayList();
		IList allSeries = collection.FindAll(scaleMode, new TokenKind[] { kind });
		ArrayList drawnSeries = new ArrayList();
		// Only the requested series and its immediate predecessor are laid out, so a blank point
		// can fall back to the series below it.
		int seriesPosition = collection.IndexOf(series, scaleMode, new TokenKind[] { kind });
		ChartData previousSeries = null;
		if (seriesPosition > 0)
		{
			previousSeries = collection.FindAt(seriesPosition - 1, scaleMode, new TokenKind[] { kind });
		}
		if (previousSeries != null)
		{
			drawnSeries.Add(previousSeries);
		}
		drawnSeries.Add(series);

		for (int seriesIndex = 0; seriesIndex < drawnSeries.Count; seriesIndex++)
		{
			ChartData current = (ChartData)drawnSeries[seriesIndex];
			// The series' position among area series is how many series lie beneath it in the
			// stack.
			int stackCount = collection.IndexOf(current, scaleMode, new TokenKind[] { kind });
			int currentIndex = current.GetIndex();
			ArrayList points = new ArrayList();

			for (int pointIndex = 0; pointIndex < categoryCount; pointIndex++)
			{
				DataPoint2 dataPoint = collection.GetSeries(currentIndex).GetPoints().GetPoint(pointIndex);
				int category = int.Parse(categories[pointIndex].ToString());
				category = Arithmetic.AlignValue(scale, category, layout.IsReversed());
				int step = Arithmetic.StepsBetween(scale, category, minimum, layout.IsReversed());
				float offset = (float)(slotWidth * step);
				Arithmetic.StepsBetween(scale, Arithmetic.AlignValue(categoryRange.GetScale(), categoryRange.GetBaseUnit(), (int)categoryRange.GetMajorUnit(), category, layout.IsReversed()), category, layout.IsReversed());
				if (categoryRange.CrossesBetween() || layout.IsBetweenCategories())
				{
					offset += (float)(slotWidth / 2d);
				}

				float x;
				if (!categoryRange.IsReversed())
				{
					x = bounds.X + offset;
				}
				else
				{
					x = bounds.X + bounds.Width - offset;
				}

				// A missing or blank point takes the nearest earlier drawn series' point at this
				// category, or baseY when there is none. It is still inserted, so both lists keep
				// one entry per category. On a reversed category axis the index is mirrored,
				// because the stored lists are sorted by X.
				if (dataPoint == null || dataPoint.IsBlank())
				{
					PointF basePoint = new PointF(x, baseY);
					int lowerIndex = categoryRange.IsReversed() ? categoryCount - 1 - pointIndex : pointIndex;
					for (int prior = seriesIndex; prior > 0; prior--)
					{
						if (((ArrayList)pointLists[prior - 1])[lowerIndex] != null)
						{
							basePoint = (PointF)((ArrayList)pointLists[prior - 1])[lowerIndex];
							break;
						}
					}
					InsertSorted(basePoint, points);
					continue;
				}

				double value = dataPoint.GetValue();
				double stackedValue = value;
				double total = 0d;
				// Adds the values of every series below this one to get the stack height at this
				// category.
				for (int k = 0; k < stackCount; k++)
				{
					DataPoint2 below = ((ChartData)allSeries[k]).GetPoints().GetPoint(pointIndex);
					if (below != null)
					{
						stackedValue += below.GetValue();
					}
				}
				// The denominator uses absolute values from all area series, so negative values
				// still add to the 100 percent.
				for (int k = 0; k < allSeries.Count; k++)
				{
					DataPoint2 other = ((ChartData)allSeries[k]).GetPoints().GetPoint(pointIndex);
					if (other != null)
					{
						total += Math.Abs(other.GetValue());
					}
				}

				// Height is the stack's percent of total, scaled over the value range. Example:
				// stacked 50 of total 50 is 100; with range 0..100 and height 200 it sits 200 px
				// from zeroY. Non-positive stacks go the other way.
				float y = 0f;
				if (total != 0d)
				{
					y = (float)Math.Abs(stackedValue) * 100f / (float)total / (float)(valueRange.GetMaximum() - valueRange.GetMinimum()) * bounds.Height;
				}
				if (valueRange.IsReversed())
				{
					y = !(stackedValue <= 0d) ? zeroY + y : zeroY - y;
				}
				else
				{
					y = !(stackedValue <= 0d) ? zeroY - y : zeroY + y;
				}

				PointF point = new PointF(x, y);
				InsertSorted(point, points);

				// Only the requested series records error bars; the predecessor is drawn solely as
				// a base.
				if (current.Equals(series))
				{
					ChartAxis2 errorBars = series.GetErrorBars();
					if (errorBars != null)
					{
						double plus = 0d;
						double minus = 0d;
						switch (errorBars.GetValueType())
						{
							case LabelAlignment.Custom:
								// Custom values past the end of the supplied lists count as zero.
								plus = errorBars.GetPlusValues().Count > pointIndex ? errorBars.GetNumber(errorBars.GetPlusValues()[pointIndex]) : 0d;
								minus = errorBars.GetMinusValues().Count > pointIndex ? errorBars.GetNumber(errorBars.GetMinusValues()[pointIndex]) : 0d;
								break;
							case LabelAlignment.Fixed:
								plus = errorBars.GetAmount();
								minus = plus;
								break;
							case LabelAlignment.Percent:
								// Percent amounts are taken of this point's own absolute value,
								// not the stacked value.
								plus = errorBars.GetAmount() * Math.Abs(value) / 100d;
								minus = plus;
								break;
						}
						// Error amounts are converted into the same percent-of-total units as the
						// point. A zero total gives a zero length here.
						minus = total != 0d ? minus * 100d / total : 0d;
						plus = total != 0d ? plus * 100d / total : 0d;
						float plusLength = (float)plus / (float)(valueRange.GetMaximum() - valueRange.GetMinimum()) * bounds.Height;
						float minusLength = (float)minus / (float)(valueRange.GetMaximum() - valueRange.GetMinimum()) * bounds.Height;
						errorBars.AddBar(point, plusLength, minusLength);
					}
				}
			}

			pointLists.Add(points);
		}

		DrawConnectors(context, (IList)drawnSeries, (IList)pointLists, baseY, hasDropLines, dropLineFormat, labelInfos, categoryRange, bounds);
		return labelInfos;
	}

	/// <summary>
	/// Inserts before the first non-null point with a larger X, so a point with an equal X goes
	/// after existing ones.
	/// </summary>
	private static void InsertSorted(PointF point, IList points)
	{
		if (points.Count == 0)
		{
			points.Add(point);
			return;
		}
		for (int i = 0; i < points.Count; i++)
		{
			if (points[i] == null)
			{
				continue;
			}
			PointF current = (PointF)points[i];
			if (point.X < current.X)
			{
				points.Insert(i, point);
				return;
			}
		}
		points.Add(point);
	}

	/// <summary>
	/// An empty array gives a zero rectangle rather than reading points[0].
	/// </summary>
	internal static RectangleF GetBounds(PointF[] points)
	{
		if (points.Length <= 0)
		{
			return new RectangleF(0, 0, 0, 0);
		}
		float minX = points[0].X;
		float maxX = points[0].X;
		float minY = points[0].Y;
		float maxY = points[0].Y;
		for (int i = 1; i < points.Length; i++)
		{
			PointF pointF = points[i];
			if (pointF.X < minX)
			{
				minX = pointF.X;
			}
			if (pointF.X > maxX)
			{
				maxX = pointF.X;
			}
			if (pointF.Y < minY)
			{
				minY = pointF.Y;
			}
			if (pointF.Y > maxY)
			{
				maxY = pointF.Y;
			}
		}
		return new RectangleF(minX, minY, maxX - minX, maxY - minY);
	}

	private static void DrawSeries(RenderContext context, ChartData series, IList points, ArrayList gaps, float baseY, bool drawDropLines, ValueList dropLineFormat, ArrayList labels, AxisRange axis, Rectangle bounds, int index)
	{
		// A single point cannot form an area, so nothing is drawn and no labels are queued.
		if (points.Count < 2)
		{
			return;
		}

		Rectangle clip = new Rectangle(bounds.X, bounds.Y + 1, bounds.Width + 2, bounds.Height);
		// Saved state is restored at the end, so the clip and quality settings do not leak to
		// later drawing.
		GraphicsState graphicsState = context.Save();
		context.SetHighQuality();
		context.SetClip(clip);

		// A single label is placed halfway between the base and the middle of the series. With an
		// even count it averages the two middle points; with 4 points it uses indices 1 and 2.
		if (series.IsSingleLabel())
		{
			PointF center = PointF.Empty;
			if (points.Count % 2 == 0)
			{
				PointF upper = (PointF)points[points.Count / 2];
				PointF lower = (PointF)points[points.Count / 2 - 1];
				center.X = (upper.X + lower.X) / 2f;
				center.Y = ((upper.Y + baseY) / 2f + (lower.Y + baseY) / 2f) / 2f;
			}
			else
			{
				PointF middle = (PointF)points[points.Count / 2];
				center = new PointF(middle.X, (middle.Y + baseY) / 2f);
			}
			if (series.GetLabels().GetItem(0) != null)
			{
				// Each label entry holds the series index, point index, position and axis.
				labels.Add(new object[]
				{
					series.GetIndex(),
					0,
					center,
					axis
				});
			}
		}
		else
		{
			for (int i = 0; i < points.Count; i++)
			{
				PointF point = (PointF)points[i];
				if (ContainsValue(i, gaps))
				{
					continue;
				}
				if (series.GetLabels().GetItem(i) == null)
				{
					continue;
				}
				// Per-point labels sit halfway between the point and the base line, skipping gap
				// indices and points without a label.
				labels.Add(new object[]
				{
					series.GetIndex(),
					i,
					new PointF(point.X, (point.Y + baseY) / 2f),
					axis
				});
			}
		}

		ArrayList segment = new ArrayList();
		// A gap index, or reaching the last index, closes the current run of points. Only runs of
		// two or more points are filled.
		for (int i = 0; i < points.Count; i++)
		{
			PointF point = (PointF)points[i];
			if (!ContainsValue(i, gaps))
			{
				segment.Add(point);
				if (i != points.Count - 1)
				{
					continue;
				}
			}
			if (segment.Count > 1)
			{
				// The polygon lists the run forward, then the same X values at baseY in reverse.
				// Three points give six vertices that close down to the base.
				PointF[] polygon = new PointF[2 * segment.Count];
				for (int k = 0; k < segment.Count; k++)
				{
					PointF segmentPoint = (PointF)segment[k];
					polygon[k] = segmentPoint;
					polygon[polygon.Length - 1 - k] = new PointF(segmentPoint.X, baseY);
				}
				RectangleF area = GetBounds(polygon);
				using (Brush brush = BrushFactory.CreateBrush(series.GetFill(), area))
				{
					context.FillPolygon(brush, polygon);
					context.DrawPolygon(ShapeDrawer.CreatePen(series.GetLine()), polygon);
				}
				PointF first = polygon[0];
				// Adds a vertical edge from the run's first point to the base.
				ShapeDrawer.DrawPenSegment(context, first.X, first.Y, first.X, baseY, series.GetLine());
			}
			segment = new ArrayList();
		}

		if (drawDropLines)
		{
			// Drop lines skip the first and last points and any gaps.
			for (int i = 1; i < points.Count - 1; i++)
			{
				PointF point = (PointF)points[i];
				if (!ContainsValue(i, gaps))
				{
					ShapeDrawer.DrawPenSegment(context, point.X, point.Y, point.X, baseY, dropLineFormat);
				}
			}
		}

		series.EndDraw();
		context.Restore(graphicsState);
	}
}
