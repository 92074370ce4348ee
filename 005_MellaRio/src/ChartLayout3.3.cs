/*
 * Computes a horizontal rectangle for each data point of one bar series, stacking each bar on the
 * same-sign values of the series before it in its axis group's bar list. The axis group picks the
 * category axis, the value axis and the group count, and the value-axis range places the zero line
 * zeroX; date category axes hand off to LayoutBars instead. Each kept bar yields an entry of
 * series number, point index, rectangle and side of the axis. Error bar lengths go to the series'
 * BarRenderer, and when a series flag holds, ClipBounds passes the connector points between
 * consecutive recorded bars, carrying the last one across iterations through a ref list.
 */
using System;
using System.Drawing;
using System.Collections;

/// <summary>
/// Class ChartLayout3.
/// </summary>
internal partial struct ChartLayout3
{
	#region Methods

	/// <summary>
	/// Returns object[4] entries for the series' visible bars of non-zero width; count is used as
	/// is, or reduced by one, depending on two flags.
	/// </summary>
	internal static ArrayList ComputeBarRects(RenderContext context, PlotArea2 plotArea, Series2 series, Rectangle bounds, int count)
	{
		AxisKind axisGroup = series.agxa();
		TokenKind chartKind = TokenKind.Bar;
		SeriesCollection2 seriesList = plotArea.aleg();
		_ = seriesList.Count;

		Canvas2 categoryAxis;
		Canvas2 valueAxis;
		int groupCount;

		// Any axis group other than Primary takes the other pair of axes and counts bar series on
		// Secondary; groupCount is how many bars share one category slot.
		if (axisGroup != AxisKind.Primary)
		{
			categoryAxis = plotArea.alec();
			valueAxis = plotArea.alej();
			groupCount = seriesList.ovu(AxisKind.Secondary, chartKind);
		}
		else
		{
			categoryAxis = plotArea.__n3fdba35f04dc8c462986c992();
			valueAxis = plotArea.alei();
			groupCount = seriesList.ovu(AxisKind.Primary, chartKind);
		}

		float zeroX = 0f;

		// zeroX scales the first value-axis bound over the span between the two bounds, measured
		// from the left edge when the flag is true and from the right edge otherwise. For example,
		// bounds 100 and -50, X 0 and width 300 give 200 in the first branch and 100 in the
		// second.
		if (valueAxis.__n73475cb40a568e8da8a045ce())
		{
			zeroX = bounds.X + (float)valueAxis.__nb17ef6d19c7a5b1ee83b907c() / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * bounds.Width;
		}
		else
		{
			zeroX = bounds.Right - (float)valueAxis.__nb17ef6d19c7a5b1ee83b907c() / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * bounds.Width;
		}

		// Date category axes use LayoutBars with the same zeroX and skip the slot layout below.
		if (categoryAxis.__n4e07408562bedb8b60ce05c1() == ScaleKind2.Date)
		{
			return LayoutBars(context, plotArea, series, bounds, zeroX);
		}

		valueAxis.__nf5ca38f748a1d6eaf726b8a4();
		valueAxis.__nb17ef6d19c7a5b1ee83b907c();

		// Both series settings are percentages, so 150 becomes 1.5.
		float overlap = series.__n4ec9599fc203d176a301536c() / 100f;
		float gapWidth = series.__n4523540f1504cd17100c4835() / 100f;

		ArrayList result = new ArrayList();

		int categoryCount = 0;

		// When neither flag holds, there is one slot fewer than count, kept at least 1 so
		// categoryHeight stays finite, and each barTop is later moved back half a slot.
		if (categoryAxis.__n5feceb66ffc86f38d952786c() || plotArea.__ne29c9c180c6279b0b02abd6a())
		{
			categoryCount = count;
		}
		else
		{
			categoryCount = count - 1;

			if (categoryCount == 0)
			{
				categoryCount = 1;
			}
		}

		double categoryHeight = (double)bounds.Height / (double)categoryCount;
		float seriesOffset = 0f;

		IList groupSeries = seriesList.ovs(axisGroup, new TokenKind[] { chartKind });
		int seriesIndex = seriesList.ovs(series, axisGroup, new TokenKind[] { chartKind });

		// A series not found in its group's bar list yields no rectangles.
		if (seriesIndex == -1)
		{
			return new ArrayList();
		}

		int seriesNumber = series.agxc();
		DataPointList points = series.agwr();
		ArrayList previousBounds = new ArrayList();

		for (int pointIndex = 0; pointIndex < points.Count; pointIndex++)
		{
			DataPoint2 point = points.hiz(pointIndex);

			// A slot holds groupCount bars that overlap by overlap of a bar height, plus a gap of
			// gapWidth bar heights split above and below. For example, slot 100, groupCount 2,
			// overlap 0 and gapWidth 1.5 give barHeight 100/3.5 ≈ 28.57 and a gap of ≈ 42.86, so
			// seriesIndex 1 on point 0 starts at 21.43 + 28.57 = 50.
			float barHeight = (float)categoryHeight / (groupCount - overlap * (groupCount - 1) + gapWidth);
			float overlapSpace = barHeight * overlap;
			float gapSpace = barHeight * gapWidth;
			seriesOffset = seriesIndex * (barHeight - overlapSpace);

			float barTop = (float)categoryHeight * pointIndex + gapSpace / 2f + seriesOffset;

			if (!categoryAxis.__n5feceb66ffc86f38d952786c() && !plotArea.__ne29c9c180c6279b0b02abd6a())
			{
				barTop -= (float)(categoryHeight / 2d);
			}

			// With the category flag false, slots count up from the bottom, so the bar's own
			// height is subtracted to reach its top edge.
			if (categoryAxis.__n73475cb40a568e8da8a045ce())
			{
				barTop = bounds.Y + barTop;
			}
			else
			{
				barTop = bounds.Y + bounds.Height - barTop - barHeight;
			}

			ArrayList currentBounds = new ArrayList();

			if (point != null)
			{
				double value = point.__n8527a891e224136950ff32ca();
				double stackedValue = value;

				// Only earlier series whose value at this index has the same sign are added:
				// positives stack on positives and non-positives on non-positives. Missing points
				// are skipped.
				if (value >= 0d)
				{
					for (int other = 0; other < seriesIndex; other++)
					{
						DataPoint2 otherPoint = ((Series2)groupSeries[other]).agwr().hiz(pointIndex);

						if (otherPoint != null)
						{
							double otherValue = otherPoint.__n8527a891e224136950ff32ca();

							if (otherValue > 0d)
							{
								stackedValue += otherValue;
							}
						}
					}
				}
				else
				{
					for (int other = 0; other < seriesIndex; other++)
					{
						DataPoint2 otherPoint = ((Series2)groupSeries[other]).agwr().hiz(pointIndex);

						if (otherPoint != null)
						{
							double otherValue = otherPoint.__n8527a891e224136950ff32ca();

							if (otherValue <= 0d)
							{
								stackedValue += otherValue;
							}
						}
					}
				}

				// barWidth is this point's own length, and barX at first holds the distance from
				// zeroX to the stack's outer end. For example, 20 over an earlier 30 with span 150
				// and width 300 gives barWidth 40 and barX 100.
				float barWidth = (float)Math.Abs(value) / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * bounds.Width;
				float barX = (float)Math.Abs(stackedValue) / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * bounds.Width;
				// Zero-width bars are left out of the result but can still feed the connector
				// points.
				bool isEmpty = barWidth == 0f;

				BarRenderer errorBars = series.agwl();
				PointF errorOrigin = new PointF(zeroX, barTop + barHeight / 2f);
				double plusAmount = 0d;
				double minusAmount = 0d;
				float plusLength = 0f;
				float minusLength = 0f;

				if (errorBars != null)
				{
					LabelPosition errorType = errorBars.__ne7f6c011776e8db7cd330b54();

					switch (errorType)
					{
						// Custom reads per-point amounts, using 0 when a list has no entry for
						// pointIndex; Percentage takes the amount as a percent of |value|. Other
						// kinds leave both lengths 0.
						case LabelPosition.Custom:
							plusAmount = errorBars.__n4b227777d4dd1fc61c6f884f().Count > pointIndex
								? errorBars.yby(errorBars.__n4b227777d4dd1fc61c6f884f()[pointIndex])
								: 0d;
							minusAmount = errorBars.__nef2d127de37b942baad06145().Count > pointIndex
								? errorBars.yby(errorBars.__nef2d127de37b942baad06145()[pointIndex])
								: 0d;
							break;
						case LabelPosition.FixedValue:
							plusAmount = errorBars.__nd4735e3a265e16eee03f5971();
							minusAmount = plusAmount;
							break;
						case LabelPosition.Percentage:
							plusAmount = errorBars.__nd4735e3a265e16eee03f5971() * Math.Abs(value) / 100d;
							minusAmount = plusAmount;
							break;
					}

					plusLength = (float)plusAmount / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * bounds.Width;
					minusLength = (float)minusAmount / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * bounds.Width;

					// The error origin moves from zeroX to the stack's outer end, at the bar's
					// vertical centre; the direction follows the value's sign and the value-axis
					// flag.
					if (valueAxis.__n73475cb40a568e8da8a045ce())
					{
						if (value < 0d)
						{
							errorOrigin.X += barX;
						}
						else
						{
							errorOrigin.X -= barX;
						}
					}
					else
					{
						if (value < 0d)
						{
							errorOrigin.X -= barX;
						}
						else
						{
							errorOrigin.X += barX;
						}
					}

					errorBars.yby(errorOrigin, plusLength, minusLength);
				}

				// barX becomes the left edge. Continuing the example with the flag false, a
				// positive bar starts at zeroX + 60 and spans to zeroX + 100.
				if (valueAxis.__n73475cb40a568e8da8a045ce())
				{
					if (value >= 0d)
					{
						barX = zeroX - barX;
					}
					else
					{
						barX = zeroX + barX - barWidth;
					}
				}
				else
				{
					if (value >= 0d)
					{
						barX = zeroX + barX - barWidth;
					}
					else
					{
						barX = zeroX - barX;
					}
				}

				RectangleF barRect = new RectangleF(barX, barTop, barWidth, barHeight);

				// The right edge is trimmed only when it passes bounds.Right by more than one
				// pixel, and then it is trimmed to bounds.Right exactly.
				if (barRect.X < bounds.X)
				{
					barRect.Width -= bounds.X - barRect.X;
					barRect.X = bounds.X;
				}

				if (barRect.Right > bounds.Right + 1)
				{
					barRect.Width -= barRect.Right - bounds.Right;
				}

				// Bars lying wholly above or below bounds are dropped; bars partly outside are
				// trimmed vertically.
				if (barRect.Bottom >= bounds.Y && barRect.Y <= bounds.Bottom)
				{
					if (barRect.Y < bounds.Y)
					{
						barRect.Height -= bounds.Y - barRect.Y;
						barRect.Y = bounds.Y;
					}
					else if (barRect.Bottom > bounds.Bottom)
					{
						barRect.Height -= barRect.Bottom - bounds.Bottom;
					}

					// A trimmed bar is kept only if about a third of its height remains: with
					// barHeight 28.57 the threshold is about 9.19, so at least 8.19 must survive.
					if (barRect.Height + 1f >= (barHeight - 1f) / 3f)
					{
						if (!isEmpty)
						{
							ClipLabelBounds(context, point, barRect, zeroX, valueAxis);
						}

						object[] entry = new object[4];
						bool isRightOfAxis;

						// A bar whose centre is left of zeroX is on the left; a zero value takes
						// its side from the value-axis flag.
						if (barRect.X + barRect.Width / 2f < zeroX)
						{
							isRightOfAxis = false;
						}
						else if (value != 0d)
						{
							isRightOfAxis = true;
						}
						else
						{
							isRightOfAxis = !valueAxis.__n73475cb40a568e8da8a045ce();
						}

						entry[0] = seriesNumber;
						entry[1] = pointIndex;
						entry[2] = barRect;
						entry[3] = isRightOfAxis;

						if (!isEmpty)
						{
							result.Add(entry);
						}

						// ClipBounds reads this pair back by index: the rectangle first, then the
						// side flag.
						if (series.__nc6f3ac57944a531490cd3990())
						{
							currentBounds.Add(barRect);
							currentBounds.Add(isRightOfAxis);
						}
					}
				}
			}

			// Runs for every point, null ones included; an empty currentBounds leaves
			// previousBounds unchanged.
			ClipBounds(context, series, ref previousBounds, currentBounds);
		}

		return result;
	}
	#endregion

	/// <summary>
	/// Replaces previous only when current is non-empty, so the next recorded bar joins the last
	/// recorded one across null or dropped points.
	/// </summary>
	private static void ClipBounds(RenderContext context, Series2 series, ref ArrayList previous, ArrayList current)
	{
		if (previous.Count > 0 && current.Count > 0 && series.__nc6f3ac57944a531490cd3990())
		{
			RectangleF previousRect = (RectangleF)previous[0];
			bool previousRight = (bool)previous[1];
			RectangleF currentRect = (RectangleF)current[0];
			bool currentRight = (bool)current[1];

			PointF start;
			PointF end;

			// If the previous bar is higher (smaller Y), the points run from its bottom to the
			// current bar's top, otherwise from its top to the current bottom; each end takes the
			// right or left edge from its bar's side flag.
			if (previousRect.Y < currentRect.Y)
			{
				start = previousRight
					? new PointF(previousRect.Right, previousRect.Bottom)
					: new PointF(previousRect.Left, previousRect.Bottom);
				end = currentRight
					? new PointF(currentRect.Right, currentRect.Top)
					: new PointF(currentRect.Left, currentRect.Top);
			}
			else
			{
				start = previousRight
					? new PointF(previousRect.Right, previousRect.Top)
					: new PointF(previousRect.Left, previousRect.Top);
				end = currentRight
					? new PointF(currentRect.Right, currentRect.Bottom)
					: new PointF(currentRect.Left, currentRect.Bottom);
			}

			series.agwx().__n5feceb66ffc86f38d952786c(start, end);
		}

		if (current.Count > 0)
		{
			previous = current;
		}
	}

}
