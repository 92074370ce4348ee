/*
 * Lays out one series of a horizontal, stacked bar chart as pixel rectangles: values are scaled
 * across bounds.Width using the value axis range, and categories split bounds.Height into equal
 * slots. ComputeBarLayouts returns object[4] entries of series id, point index, clipped rectangle
 * and a direction flag. It also places the series' error bars. After each point it calls
 * DrawConnector, which keeps the last bar that had a connector entry in a ref list so it can be
 * joined to the next one.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct sprứ
{
	/// <summary>
	/// Returns an empty list when the series is not found in the collection for this orientation.
	/// When the category axis reports spr᩹.ᜂ, the result comes from LayoutSeriesItems instead.
	/// </summary>
	internal static ArrayList ComputeBarLayouts(LayoutContext context, DataSource source, sprẼ series, Rectangle bounds, int count)
	{
		Orientation orientation = series.ᝁ();
		Cell2 cellKind = Cell2.ᜇ;
		sprᩮ seriesCollection = source.ᜨ();
		Axis2 categoryAxis;
		Axis2 valueAxis;
		int seriesCount;
		// Axes are swapped by orientation, and seriesCount counts the series sharing this
		// orientation and cellKind; it sets how many bars share one category slot.
		if (orientation != Orientation.ᜀ)
		{
			categoryAxis = source.ᜱ();
			valueAxis = source.ᜤ();
			seriesCount = seriesCollection.ᜁ(Orientation.ᜁ, cellKind);
		}
		else
		{
			categoryAxis = source.wbe();
			valueAxis = source.ᜰ();
			seriesCount = seriesCollection.ᜁ(Orientation.ᜀ, cellKind);
		}

		float origin;
		// With A = __n72e… = 100, B = __n9ba… = -50 and Width 300, A / (A - B) * Width is 200, so
		// origin is X + 200 here or Right - 200 otherwise.
		if (valueAxis.ᜎ())
		{
			origin = bounds.X + (float)valueAxis.__n72e339a6c48df2d7f70e5ceb() / (float)(valueAxis.__n72e339a6c48df2d7f70e5ceb() - valueAxis.__n9ba8e90e2376b82eff7294a5()) * bounds.Width;
		}
		else
		{
			origin = bounds.Right - (float)valueAxis.__n72e339a6c48df2d7f70e5ceb() / (float)(valueAxis.__n72e339a6c48df2d7f70e5ceb() - valueAxis.__n9ba8e90e2376b82eff7294a5()) * bounds.Width;
		}

		if (categoryAxis.__nf49f21b85715087a7275ff65() == spr᩹.ᜂ)
		{
			return LayoutSeriesItems(context, source, series, bounds, origin);
		}

		valueAxis.__n9ba8e90e2376b82eff7294a5();
		valueAxis.__n72e339a6c48df2d7f70e5ceb();
		// Overlap and gap width are stored as percentages, so 25 becomes 0.25.
		float overlap = series.__n01485efd6a05ab365aec7ee8() / 100f;
		float gapWidth = series.ᜁ() / 100f;
		ArrayList result = new ArrayList();

		int categoryCount;
		if (categoryAxis.ᜌ() || source.__n7e6de8310002e8a3b1672ab1())
		{
			categoryCount = count;
		}
		else
		{
			// Without the ᜌ() or source flag, the count - 1 intervals between points form the
			// slots; a single point still gets one slot so the division below never uses zero.
			categoryCount = count - 1;
			if (categoryCount == 0)
			{
				categoryCount = 1;
			}
		}

		double categoryHeight = (double)bounds.Height / (double)categoryCount;
		// The first seriesIndex entries of stackedSeries are the series stacked beneath this one.
		IList stackedSeries = seriesCollection.ᜀ(orientation, new Cell2[] { cellKind });
		int seriesIndex = seriesCollection.ᜀ(series, orientation, new Cell2[] { cellKind });
		if (seriesIndex == -1)
		{
			return new ArrayList();
		}

		int seriesId = series.dtu();
		CellRow points = series.ᜏ();
		ArrayList previousConnector = new ArrayList();
		for (int pointIndex = 0; pointIndex < points.Count; pointIndex++)
		{
			DataPoint point = points.ᜁ(pointIndex);
			// For categoryHeight 100, three series, overlap 0.2 and gap 1.5, the divisor is 3 -
			// 0.4 + 1.5 = 4.1, giving barHeight about 24.39, a half-gap of 18.29, and for
			// seriesIndex 1 an offset of 19.51, so point 0 starts at 37.8.
			float barHeight = (float)categoryHeight / (seriesCount - overlap * (seriesCount - 1) + gapWidth);
			float overlapHeight = barHeight * overlap;
			float gapHeight = barHeight * gapWidth;
			float seriesOffset = seriesIndex * (barHeight - overlapHeight);
			float barTop = (float)categoryHeight * pointIndex + gapHeight / 2f + seriesOffset;
			if (!categoryAxis.ᜌ() && !source.__n7e6de8310002e8a3b1672ab1())
			{
				// Shifting up half a slot centres bars on slot boundaries when count - 1 slots are
				// used.
				barTop -= (float)(categoryHeight / 2d);
			}
			if (categoryAxis.ᜎ())
			{
				barTop = bounds.Y + barTop;
			}
			else
			{
				// Measuring from the bottom reverses the category order, so point 0 sits lowest.
				barTop = bounds.Y + bounds.Height - barTop - barHeight;
			}

			ArrayList currentConnector = new ArrayList();
			if (point != null)
			{
				double value = point.__n8e460346e8391531988bbcb9();
				double stackedEnd = value;
				// Only earlier values of the same sign are summed: earlier values 3 and -2 with a
				// current value of 4 give stackedEnd 7.
				if (value >= 0d)
				{
					for (int index = 0; index < seriesIndex; index++)
					{
						DataPoint other = ((sprẼ)stackedSeries[index]).ᜏ().ᜁ(pointIndex);
						if (other != null)
						{
							double otherValue = other.__n8e460346e8391531988bbcb9();
							if (otherValue > 0d)
							{
								stackedEnd += otherValue;
							}
						}
					}
				}
				else
				{
					for (int index = 0; index < seriesIndex; index++)
					{
						DataPoint other = ((sprẼ)stackedSeries[index]).ᜏ().ᜁ(pointIndex);
						if (other != null)
						{
							double otherValue = other.__n8e460346e8391531988bbcb9();
							if (otherValue <= 0d)
							{
								stackedEnd += otherValue;
							}
						}
					}
				}

				float barLength = (float)Math.Abs(value) / (float)(valueAxis.__n72e339a6c48df2d7f70e5ceb() - valueAxis.__n9ba8e90e2376b82eff7294a5()) * bounds.Width;
				// barStart is the distance in pixels from origin to the far end of the stack, not
				// yet a coordinate.
				float barStart = (float)Math.Abs(stackedEnd) / (float)(valueAxis.__n72e339a6c48df2d7f70e5ceb() - valueAxis.__n9ba8e90e2376b82eff7294a5()) * bounds.Width;
				bool isEmpty = barLength == 0f;

				sprᲁ errorBars = series.dtn();
				PointF errorOrigin = new PointF(origin, barTop + barHeight / 2f);
				double plus = 0d;
				double minus = 0d;
				float plusLength = 0f;
				float minusLength = 0f;
				if (errorBars != null)
				{
					// Custom mode reads per-point plus and minus lists, fixed mode uses one amount
					// for both, and percentage mode takes ᜁ() percent of |value|, so 10 with value
					// 40 gives 4; other modes leave both at zero.
					switch (errorBars.ᜇ())
					{
					case FillMode.ᜀ:
					{
						double custom = 0d;
						try
						{
							// A point index beyond the list gives zero; a conversion failure is
							// passed to sprὲ.ᜀ and layout continues.
							custom = errorBars.ᜅ().Count <= pointIndex ? 0d : Convert.ToDouble(errorBars.ᜅ()[pointIndex]);
						}
						catch (Exception ex)
						{
							sprὲ.ᜀ(ex);
						}
						plus = custom;
						try
						{
							custom = errorBars.ᜊ().Count <= pointIndex ? 0d : Convert.ToDouble(errorBars.ᜊ()[pointIndex]);
						}
						catch (Exception ex)
						{
							sprὲ.ᜀ(ex);
						}
						minus = custom;
						break;
					}
					case FillMode.ᜁ:
						plus = errorBars.ᜁ();
						minus = plus;
						break;
					case FillMode.ᜂ:
						plus = errorBars.ᜁ() * Math.Abs(value) / 100d;
						minus = plus;
						break;
					}

					plusLength = (float)plus / (float)(valueAxis.__n72e339a6c48df2d7f70e5ceb() - valueAxis.__n9ba8e90e2376b82eff7294a5()) * bounds.Width;
					minusLength = (float)minus / (float)(valueAxis.__n72e339a6c48df2d7f70e5ceb() - valueAxis.__n9ba8e90e2376b82eff7294a5()) * bounds.Width;
					// The error bar is anchored at the outer end of the stack, moving away from
					// origin in the same direction as the bar.
					if (valueAxis.ᜎ())
					{
						if (value < 0d)
						{
							errorOrigin.X += barStart;
						}
						else
						{
							errorOrigin.X -= barStart;
						}
					}
					else
					{
						if (value < 0d)
						{
							errorOrigin.X -= barStart;
						}
						else
						{
							errorOrigin.X += barStart;
						}
					}
					errorBars.ᜀ(errorOrigin, plusLength, minusLength);
				}

				// Converts the distance into the left edge: with ᜎ() true, origin 200, barStart 70
				// and barLength 40, a positive value spans 130 to 170, leaving 170 to 200 for the
				// series beneath.
				if (valueAxis.ᜎ())
				{
					barStart = value >= 0d ? origin - barStart : origin + barStart - barLength;
				}
				else
				{
					barStart = value >= 0d ? origin + barStart - barLength : origin - barStart;
				}

				RectangleF barRect = new RectangleF(barStart, barTop, barLength, barHeight);
				if (barRect.X < bounds.X)
				{
					barRect.Width -= bounds.X - barRect.X;
					barRect.X = bounds.X;
				}
				// One pixel of overrun past the right edge is tolerated before trimming.
				if (barRect.Right > bounds.Right + 1)
				{
					barRect.Width -= barRect.Right - bounds.Right;
				}

				// Bars wholly outside the vertical bounds produce neither an entry nor a connector
				// endpoint.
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

					// Bars clipped to under about a third of their height are dropped: for
					// barHeight 25.39 the visible height must reach about 7.13.
					if (barRect.Height + 1f >= (barHeight - 1f) / 3f)
					{
						if (!isEmpty)
						{
							ApplyBorderInset(context, point, barRect, origin, valueAxis);
						}

						object[] entry = new object[4];
						bool pointsRight;
						// The flag is false when the bar's centre lies left of origin; a zero
						// value takes the opposite of valueAxis.ᜎ().
						if (barRect.X + barRect.Width / 2f < origin)
						{
							pointsRight = false;
						}
						else if (value == 0d)
						{
							pointsRight = !valueAxis.ᜎ();
						}
						else
						{
							pointsRight = true;
						}
						entry[0] = seriesId;
						entry[1] = pointIndex;
						entry[2] = barRect;
						entry[3] = pointsRight;
						// Zero-length bars are not returned but can still anchor a connector.
						if (!isEmpty)
						{
							result.Add(entry);
						}
						if (series.ᜇ())
						{
							currentConnector.Add(barRect);
							currentConnector.Add(pointsRight);
						}
					}
				}
			}

			// Called for every point, including null or dropped ones, whose empty list leaves the
			// previous bar in place.
			DrawConnector(context, series, ref previousConnector, currentConnector);
		}
		return result;
	}

	/// <summary>
	/// Joins the previous bar to the current one when both lists hold a rectangle and flag and
	/// series.ᜇ() is true.
	/// </summary>
	private static void DrawConnector(LayoutContext context, sprẼ series, ref ArrayList previous, ArrayList current)
	{
		if (previous.Count > 0 && current.Count > 0 && series.ᜇ())
		{
			RectangleF left = (RectangleF)previous[0];
			bool leftPointsRight = (bool)previous[1];
			RectangleF right = (RectangleF)current[0];
			bool rightPointsRight = (bool)current[1];
			PointF start;
			PointF end;
			// When the previous bar is higher on screen, the line runs from its bottom corner to
			// the current bar's top corner, otherwise top to bottom; each flag picks the right or
			// left edge.
			if (left.Y < right.Y)
			{
				start = leftPointsRight ? new PointF(left.Right, left.Bottom) : new PointF(left.Left, left.Bottom);
				end = rightPointsRight ? new PointF(right.Right, right.Top) : new PointF(right.Left, right.Top);
			}
			else
			{
				start = leftPointsRight ? new PointF(left.Right, left.Top) : new PointF(left.Left, left.Top);
				end = rightPointsRight ? new PointF(right.Right, right.Bottom) : new PointF(right.Left, right.Bottom);
			}
			series.ᜡ().ᜀ(start, end);
		}
		if (current.Count > 0)
		{
			// Because previous is only replaced by a non-empty list, a skipped point is bridged,
			// linking the next connector bar to the last one.
			previous = current;
		}
	}
}
