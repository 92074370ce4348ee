/*
 * Lays out one series of a stacked horizontal bar chart inside a pixel rectangle and returns one
 * entry per visible bar. ComputeLayout places each point in a row, sums the earlier series'
 * same-sign values to find where its segment ends, and clips the segment to the bounds. It may
 * hand an error-bar anchor to the series' error bars. Each kept bar is passed to DrawOutline along
 * with the last bar kept, so the two can be joined by a line.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct ChartLayout4
{
	internal static ArrayList ComputeLayout(RenderContext2 context, ChartModel chart, DataSeries series, Rectangle bounds, int categoryCount)
	{
		LegendPosition axisGroup = series.agxv();
		TokenKind kind = TokenKind.VALUE;
		SeriesCollection2 collection = chart.alfb();
		AxisScale categoryAxis;
		AxisScale valueAxis;
		int groupCount;
		if (axisGroup == LegendPosition.Primary)
		{
			categoryAxis = chart.__n3fdba35f04dc8c462986c992();
			valueAxis = chart.alfd();
			groupCount = collection.owp(LegendPosition.Primary, kind);
		}
		else
		{
			categoryAxis = chart.alex();
			valueAxis = chart.alfe();
			groupCount = collection.owp(LegendPosition.Secondary, kind);
		}
		float origin;
		if (valueAxis.__n73475cb40a568e8da8a045ce())
		{
			// The origin is where zero falls on the value axis. For example, if the two axis calls
			// return 10 and -10 with Width 400, the origin is X + 10/20*400, which is X + 200.
			origin = bounds.X + (float)valueAxis.__nb17ef6d19c7a5b1ee83b907c() / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * bounds.Width;
		}
		else
		{
			origin = bounds.Right - (float)valueAxis.__nb17ef6d19c7a5b1ee83b907c() / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * bounds.Width;
		}
		if (categoryAxis.__n4e07408562bedb8b60ce05c1() == LabelPosition2.Low)
		{
			// With LabelPosition2.Low, layout is delegated to the overload that takes the computed
			// origin.
			return ComputeLayout(context, chart, series, bounds, origin);
		}
		float overlap = series.__n4ec9599fc203d176a301536c() / 100f;
		float gapWidth = series.__n4523540f1504cd17100c4835() / 100f;
		ArrayList result = new ArrayList();
		int rowCount;
		// Without either flag, categories sit on row boundaries, so 5 categories give 4 rows. The
		// minimum of 1 stops one category from dividing by zero.
		if (categoryAxis.__n5feceb66ffc86f38d952786c() || chart.__ne29c9c180c6279b0b02abd6a())
		{
			rowCount = categoryCount;
		}
		else
		{
			rowCount = categoryCount - 1;
			if (rowCount == 0)
			{
				rowCount = 1;
			}
		}
		double rowHeight = (double)bounds.Height / (double)rowCount;
		IList stackedSeries = collection.own(axisGroup, new TokenKind[] { kind });
		int seriesIndex = collection.own(series, axisGroup, new TokenKind[] { kind });
		// A series that is not in the stacked list for its axis group produces no bars.
		if (seriesIndex == -1)
		{
			return new ArrayList();
		}
		int seriesNumber = series.agxx();
		DataPointCollection points = series.agxm();
		ArrayList previous = new ArrayList();
		for (int index = 0; index < points.Count; index++)
		{
			DataPoint2 point = points.GetPoint(index);
			// Overlap and gap are fractions of one bar. With rowHeight 100, 2 groups, 0% overlap
			// and 150% gap, barHeight is 100/3.5 ≈ 28.6 and the gap is ≈ 42.9. Series 1 is then
			// offset by one bar from series 0.
			float barHeight = (float)rowHeight / (groupCount - overlap * (groupCount - 1) + gapWidth);
			float overlapHeight = barHeight * overlap;
			float gapHeight = barHeight * gapWidth;
			float offset = seriesIndex * (barHeight - overlapHeight);
			float top = (float)rowHeight * index + gapHeight / 2f + offset;
			if (!categoryAxis.__n5feceb66ffc86f38d952786c() && !chart.__ne29c9c180c6279b0b02abd6a())
			{
				// This shifts the bar up half a row so that it centres on a row boundary, matching
				// the categoryCount - 1 row count.
				top -= (float)(rowHeight / 2d);
			}
			if (categoryAxis.__n73475cb40a568e8da8a045ce())
			{
				top = bounds.Y + top;
			}
			else
			{
				// Otherwise rows are counted upward from the bottom edge, so the bar's bottom edge
				// is measured from bounds.Bottom.
				top = bounds.Y + bounds.Height - top - barHeight;
			}
			ArrayList current = new ArrayList();
			if (point != null)
			{
				double value = point.__n8527a891e224136950ff32ca();
				double stacked = value;
				// Stacking follows the value's sign. Positive values add only the earlier positive
				// values, and negative values add the earlier non-positive ones. For example, with
				// earlier values 3, -2 and 4, a value of 5 stacks to 12.
				if (value >= 0d)
				{
					for (int other = 0; other < seriesIndex; other++)
					{
						DataPoint2 otherPoint = ((DataSeries)stackedSeries[other]).agxm().GetPoint(index);
						if (otherPoint != null)
						{
							double otherValue = otherPoint.__n8527a891e224136950ff32ca();
							if (otherValue > 0d)
							{
								stacked += otherValue;
							}
						}
					}
				}
				else
				{
					for (int other = 0; other < seriesIndex; other++)
					{
						DataPoint2 otherPoint = ((DataSeries)stackedSeries[other]).agxm().GetPoint(index);
						if (otherPoint != null)
						{
							double otherValue = otherPoint.__n8527a891e224136950ff32ca();
							if (otherValue <= 0d)
							{
								stacked += otherValue;
							}
						}
					}
				}
				// width is this segment's own length in pixels. end is the pixel distance from the
				// origin to the outer edge of the whole stack.
				float width = (float)Math.Abs(value) / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * bounds.Width;
				float end = (float)Math.Abs(stacked) / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * bounds.Width;
				bool isEmpty = false;
				if (width == 0f)
				{
					isEmpty = true;
				}
				SeriesErrorBars errorBars = series.agxg();
				PointF anchor = new PointF(origin, top + barHeight / 2f);
				double plus = 0d;
				double minus = 0d;
				float plusLength = 0f;
				float minusLength = 0f;
				if (errorBars != null)
				{
					// Custom takes per-point amounts, using 0 when a list is shorter than the
					// index. Fixed uses one amount for both directions. Percent scales that amount
					// by |value|, so 10 on a value of -40 gives 4.
					switch (errorBars.__ne7f6c011776e8db7cd330b54())
					{
						case LabelMode.Custom:
							if (errorBars.__n4b227777d4dd1fc61c6f884f().Count > index)
							{
								plus = errorBars.yct(errorBars.__n4b227777d4dd1fc61c6f884f()[index]);
							}
							else
							{
								plus = 0d;
							}
							if (errorBars.__nef2d127de37b942baad06145().Count > index)
							{
								minus = errorBars.yct(errorBars.__nef2d127de37b942baad06145()[index]);
							}
							else
							{
								minus = 0d;
							}
							break;
						case LabelMode.Fixed:
							plus = errorBars.__nd4735e3a265e16eee03f5971();
							minus = plus;
							break;
						case LabelMode.Percent:
							plus = errorBars.__nd4735e3a265e16eee03f5971() * Math.Abs(value) / 100d;
							minus = plus;
							break;
					}
					plusLength = (float)plus / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * bounds.Width;
					minusLength = (float)minus / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * bounds.Width;
					// The anchor moves from the origin to the outer end of the stack, to the side
					// chosen by the value's sign and the axis flag.
					if (valueAxis.__n73475cb40a568e8da8a045ce())
					{
						if (value < 0d)
						{
							anchor.X += end;
						}
						else
						{
							anchor.X -= end;
						}
					}
					else if (value < 0d)
					{
						anchor.X -= end;
					}
					else
					{
						anchor.X += end;
					}
					errorBars.yct(anchor, plusLength, minusLength);
				}
				// The segment is the outer piece of the stack. With origin 200, end 80 and width
				// 30, the rightward case spans 250 to 280.
				float left;
				if (valueAxis.__n73475cb40a568e8da8a045ce())
				{
					if (value >= 0d)
					{
						left = origin - end;
					}
					else
					{
						left = origin + end - width;
					}
				}
				else if (value >= 0d)
				{
					left = origin + end - width;
				}
				else
				{
					left = origin - end;
				}
				RectangleF rect = new RectangleF(left, top, width, barHeight);
				if (rect.X < bounds.X)
				{
					rect.Width -= bounds.X - rect.X;
					rect.X = bounds.X;
				}
				// A 1-pixel overrun is tolerated. Anything larger is trimmed back exactly to
				// bounds.Right.
				if (rect.Right > bounds.Right + 1)
				{
					rect.Width -= rect.Right - bounds.Right;
				}
				// Bars entirely above or below the bounds are skipped. Because of the else-if,
				// only one vertical edge is trimmed.
				if (rect.Bottom >= bounds.Y && rect.Y <= bounds.Bottom)
				{
					if (rect.Y < bounds.Y)
					{
						rect.Height -= bounds.Y - rect.Y;
						rect.Y = bounds.Y;
					}
					else if (rect.Bottom > bounds.Bottom)
					{
						rect.Height -= rect.Bottom - bounds.Bottom;
					}
					// A clipped bar is kept only if roughly a third of its height remains. With
					// barHeight 28, the clipped height must be at least 8.
					if (rect.Height + 1f >= (barHeight - 1f) / 3f)
					{
						if (!isEmpty)
						{
							ClampLabelRect(context, point, rect, origin, valueAxis);
						}
						// Each entry holds the series number, the point index, the rectangle, and
						// the side facing away from the origin.
						object[] entry = new object[4];
						bool pointsRight;
						if (rect.X + rect.Width / 2f < origin)
						{
							pointsRight = false;
						}
						else if (value != 0d)
						{
							pointsRight = true;
						}
						else
						{
							// A zero value has no direction, so the side comes from the value axis
							// flag.
							pointsRight = !valueAxis.__n73475cb40a568e8da8a045ce();
						}
						entry[0] = seriesNumber;
						entry[1] = index;
						entry[2] = rect;
						entry[3] = pointsRight;
						// Zero-width bars are not returned, but they can still serve as outline
						// endpoints.
						if (!isEmpty)
						{
							result.Add(entry);
						}
						if (series.__nc6f3ac57944a531490cd3990())
						{
							current.Add(rect);
							current.Add(pointsRight);
						}
					}
				}
			}
			// This runs for every point, including null or skipped ones. In those cases current is
			// empty and previous is kept.
			DrawOutline(context, series, ref previous, current);
		}
		return result;
	}

	private static void DrawOutline(RenderContext2 context, DataSeries series, ref ArrayList previous, ArrayList current)
	{
		// The line joins the facing edges. If the previous bar is higher on screen, it runs from
		// that bar's bottom to the current bar's top. Otherwise it runs from top to bottom, each
		// on the side given by its pointsRight flag.
		if (previous.Count > 0 && current.Count > 0 && series.__nc6f3ac57944a531490cd3990())
		{
			RectangleF previousRect = (RectangleF)previous[0];
			bool previousRight = (bool)previous[1];
			RectangleF currentRect = (RectangleF)current[0];
			bool currentRight = (bool)current[1];
			PointF start;
			PointF end;
			if (previousRect.Y < currentRect.Y)
			{
				if (previousRight)
				{
					start = new PointF(previousRect.Right, previousRect.Bottom);
				}
				else
				{
					start = new PointF(previousRect.Left, previousRect.Bottom);
				}
				if (currentRight)
				{
					end = new PointF(currentRect.Right, currentRect.Top);
				}
				else
				{
					end = new PointF(currentRect.Left, currentRect.Top);
				}
			}
			else
			{
				if (previousRight)
				{
					start = new PointF(previousRect.Right, previousRect.Top);
				}
				else
				{
					start = new PointF(previousRect.Left, previousRect.Top);
				}
				if (currentRight)
				{
					end = new PointF(currentRect.Right, currentRect.Bottom);
				}
				else
				{
					end = new PointF(currentRect.Left, currentRect.Bottom);
				}
			}
			series.agxs().__n5feceb66ffc86f38d952786c(start, end);
		}
		// previous is replaced only by a drawn bar, so a gap of null points is bridged to the last
		// bar drawn. The ref updates the caller's list.
		if (current.Count > 0)
		{
			previous = current;
		}
	}
}
