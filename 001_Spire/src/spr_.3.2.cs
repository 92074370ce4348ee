/*
 * Lays out horizontal bars in which each point's length is its share, in percent, of the sum of
 * absolute values of all series at that category, so the bars of one category stack to a fixed
 * span. The category and value axes and the bar count are picked from the series orientation. The
 * height is then split into category slots, and each point is stacked after earlier series' values
 * of the same sign. Error bars are placed, each bar is clipped to the bounds, and visible bars go
 * to DrawConnector, which shares one connectors list across all points. Result entries hold series
 * order, point index, rectangle and a direction flag.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct sprứ
{
	internal static ArrayList BuildLayout(LayoutContext context, DataSource source, sprẼ series, Rectangle bounds, int categoryCount)
	{
		Orientation orientation = series.ᝁ();
		Cell2 cell = Cell2.ᜈ;
		sprᩮ seriesSource = source.ᜨ();
		_ = seriesSource.Count;
		Axis2 categoryAxis;
		Axis2 valueAxis;
		int barCount;
		if (orientation != Orientation.ᜀ)
		{
			categoryAxis = source.ᜱ();
			valueAxis = source.ᜤ();
			barCount = seriesSource.ᜁ(Orientation.ᜁ, cell);
		}
		else
		{
			categoryAxis = source.wbe();
			valueAxis = source.ᜰ();
			barCount = seriesSource.ᜁ(Orientation.ᜀ, cell);
		}
		// The origin sits at A/(A−B) of the width, where A and B are the two value-axis bounds
		// read below. It is measured from the left edge when ᜎ is true and from the right edge
		// otherwise. For example, A=100, B=−100 and width 200 give an offset of 100.
		float origin = 0f;
		if (valueAxis.ᜎ())
		{
			origin = bounds.X + (float)valueAxis.__n72e339a6c48df2d7f70e5ceb() / (float)(valueAxis.__n72e339a6c48df2d7f70e5ceb() - valueAxis.__n9ba8e90e2376b82eff7294a5()) * bounds.Width;
		}
		else
		{
			origin = bounds.Right - (float)valueAxis.__n72e339a6c48df2d7f70e5ceb() / (float)(valueAxis.__n72e339a6c48df2d7f70e5ceb() - valueAxis.__n9ba8e90e2376b82eff7294a5()) * bounds.Width;
		}
		// This category-axis kind is laid out entirely by BuildRowSlots.
		if (categoryAxis.__nf49f21b85715087a7275ff65() == spr᩹.ᜂ)
		{
			return BuildRowSlots(context, source, series, bounds, origin);
		}
		valueAxis.__n9ba8e90e2376b82eff7294a5();
		valueAxis.__n72e339a6c48df2d7f70e5ceb();
		// Overlap and gap are stored as percentages, so 50 becomes 0.5.
		float overlap = series.__n01485efd6a05ab365aec7ee8() / 100f;
		float gapWidth = series.ᜁ() / 100f;
		ArrayList result = new ArrayList();
		int slotCount = 0;
		// Without either flag, categories sit on slot boundaries, so 5 categories give 4 slots
		// (never fewer than 1), and bars are shifted up half a slot below.
		if (categoryAxis.ᜌ() || source.__n7e6de8310002e8a3b1672ab1())
		{
			slotCount = categoryCount;
		}
		else
		{
			slotCount = categoryCount - 1;
			if (slotCount == 0)
			{
				slotCount = 1;
			}
		}
		double slotHeight = (double)bounds.Height / (double)slotCount;
		IList seriesList = seriesSource.ᜀ(orientation, new Cell2[] { cell });
		int seriesPosition = seriesSource.ᜀ(series, orientation, new Cell2[] { cell });
		// A series not found among the stacked series yields no bars.
		if (seriesPosition == -1)
		{
			return new ArrayList();
		}
		int seriesOrder = series.dtu();
		CellRow points = series.ᜏ();
		ArrayList connectors = new ArrayList();
		for (int pointIndex = 0; pointIndex < points.Count; pointIndex++)
		{
			DataPoint point = points.ᜁ(pointIndex);
			// With slot 100, 2 bars, overlap 0.5 and gap 1.5, the denominator is 2−0.5+1.5=3, so a
			// bar is 33.3 high, the gap is 50 and each later series moves down 16.7.
			float barHeight = (float)slotHeight / (barCount - overlap * (barCount - 1) + gapWidth);
			float overlapHeight = barHeight * overlap;
			float gapHeight = barHeight * gapWidth;
			float offset = seriesPosition * (barHeight - overlapHeight);
			float barY = (float)slotHeight * pointIndex + gapHeight / 2f + offset;
			if (!categoryAxis.ᜌ() && !source.__n7e6de8310002e8a3b1672ab1())
			{
				barY -= (float)(slotHeight / 2d);
			}
			// When ᜎ is false the position is mirrored, so slots count upward from the bottom
			// edge.
			if (categoryAxis.ᜎ())
			{
				barY = bounds.Y + barY;
			}
			else
			{
				barY = bounds.Y + bounds.Height - barY - barHeight;
			}
			ArrayList visibleBars = new ArrayList();
			if (point != null)
			{
				double value = point.__n8e460346e8391531988bbcb9();
				double stackedValue = value;
				double total = 0d;
				// Non-negative values stack only on earlier positive values, and negative values
				// stack on earlier values ≤ 0, so each side grows away from the origin separately.
				if (value >= 0d)
				{
					for (int index = 0; index < seriesPosition; index++)
					{
						DataPoint other = ((sprẼ)seriesList[index]).ᜏ().ᜁ(pointIndex);
						if (other != null)
						{
							double otherValue = other.__n8e460346e8391531988bbcb9();
							if (otherValue > 0d)
							{
								stackedValue += otherValue;
							}
						}
					}
				}
				else
				{
					for (int index = 0; index < seriesPosition; index++)
					{
						DataPoint other = ((sprẼ)seriesList[index]).ᜏ().ᜁ(pointIndex);
						if (other != null)
						{
							double otherValue = other.__n8e460346e8391531988bbcb9();
							if (otherValue <= 0d)
							{
								stackedValue += otherValue;
							}
						}
					}
				}
				// The total counts every series at this point, including later ones, so the shares
				// of all bars add up to 100.
				for (int index = 0; index < seriesList.Count; index++)
				{
					DataPoint other = ((sprẼ)seriesList[index]).ᜏ().ᜁ(pointIndex);
					if (other != null)
					{
						double otherValue = other.__n8e460346e8391531988bbcb9();
						total += Math.Abs(otherValue);
					}
				}
				// An all-zero category is skipped before DrawConnector, so no connector data is
				// passed for it.
				if (total == 0d)
				{
					continue;
				}
				float valueRange = (float)(valueAxis.__n72e339a6c48df2d7f70e5ceb() - valueAxis.__n9ba8e90e2376b82eff7294a5());
				// barWidth is this point's share and barX is the far end of the stack. Values 30
				// then 20 give the second bar 40% and a far end at 100%. With range 100 and width
				// 200, that is 80 and 200 pixels.
				float barWidth = (float)Math.Abs(value) * 100f / (float)total / valueRange * bounds.Width;
				float barX = (float)Math.Abs(stackedValue) * 100f / (float)total / valueRange * bounds.Width;
				bool isEmpty = false;
				if (barWidth == 0f)
				{
					isEmpty = true;
				}
				sprᲁ errorBars = series.dtn();
				PointF errorBarPoint = new PointF(origin, barY + barHeight / 2f);
				double lowerAmount = 0d;
				double upperAmount = 0d;
				float lowerLength = 0f;
				float upperLength = 0f;
				if (errorBars != null)
				{
					// Error amounts come from per-point lists, from a fixed value, or from a
					// percentage of |value|. A failed conversion is logged and the error value is
					// not reset.
					switch (errorBars.ᜇ())
					{
					case FillMode.ᜀ:
					{
						double errorValue = 0d;
						try
						{
							errorValue = errorBars.ᜅ().Count <= pointIndex ? 0d : Convert.ToDouble(errorBars.ᜅ()[pointIndex]);
						}
						catch (Exception ex)
						{
							sprὲ.ᜀ(ex);
						}
						lowerAmount = errorValue;
						try
						{
							errorValue = errorBars.ᜊ().Count <= pointIndex ? 0d : Convert.ToDouble(errorBars.ᜊ()[pointIndex]);
						}
						catch (Exception ex)
						{
							sprὲ.ᜀ(ex);
						}
						upperAmount = errorValue;
						break;
					}
					case FillMode.ᜁ:
						lowerAmount = errorBars.ᜁ();
						upperAmount = lowerAmount;
						break;
					case FillMode.ᜂ:
						lowerAmount = errorBars.ᜁ() * Math.Abs(value) / 100d;
						upperAmount = lowerAmount;
						break;
					}
					// Error amounts are rescaled into the same percent-of-total units as the bars,
					// then into pixels.
					upperAmount = total != 0d ? upperAmount * 100d / total : 0d;
					lowerAmount = total != 0d ? lowerAmount * 100d / total : 0d;
					lowerLength = (float)lowerAmount / valueRange * bounds.Width;
					upperLength = (float)upperAmount / valueRange * bounds.Width;
					// The error bar is anchored at the stack's far end, on the side the bar
					// extends toward.
					if (valueAxis.ᜎ())
					{
						if (value < 0d)
						{
							errorBarPoint.X += barX;
						}
						else
						{
							errorBarPoint.X -= barX;
						}
					}
					else if (value < 0d)
					{
						errorBarPoint.X -= barX;
					}
					else
					{
						errorBarPoint.X += barX;
					}
				}
				if (errorBars != null)
				{
					errorBars.ᜀ(errorBarPoint, lowerLength, upperLength);
				}
				// When ᜎ is true, positive bars extend left of the origin. Otherwise they extend
				// right, and the left edge is the far end minus the bar width.
				if (valueAxis.ᜎ())
				{
					if (value >= 0d)
					{
						barX = origin - barX;
					}
					else
					{
						barX = origin + barX - barWidth;
					}
				}
				else if (value >= 0d)
				{
					barX = origin + barX - barWidth;
				}
				else
				{
					barX = origin - barX;
				}
				RectangleF barRect = new RectangleF(barX, barY, barWidth, barHeight);
				// Horizontal clipping allows 1 pixel past the right edge before trimming.
				if (barRect.X < bounds.X)
				{
					barRect.Width -= bounds.X - barRect.X;
					barRect.X = bounds.X;
				}
				if (barRect.Right > bounds.Right + 1)
				{
					barRect.Width -= barRect.Right - bounds.Right;
				}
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
					// A vertically trimmed bar is kept only if about a third of its height remains
					// visible.
					if (barRect.Height + 1f >= (barHeight - 1f) / 3f)
					{
						if (!isEmpty)
						{
							ApplyBorderInset(context, point, barRect, origin, valueAxis);
						}
						object[] entry = new object[4];
						bool isForward;
						// Bars centred left of the origin point backward. A zero-value bar falls
						// back on the axis direction.
						if (barRect.X + barRect.Width / 2f < origin)
						{
							isForward = false;
						}
						else if (value != 0d)
						{
							isForward = true;
						}
						else
						{
							isForward = !valueAxis.ᜎ();
						}
						entry[0] = seriesOrder;
						entry[1] = pointIndex;
						entry[2] = barRect;
						entry[3] = isForward;
						// Zero-width bars are left out of the result but still reach the connector
						// list.
						if (!isEmpty)
						{
							result.Add(entry);
						}
						if (series.ᜇ())
						{
							visibleBars.Add(barRect);
							visibleBars.Add(isForward);
						}
					}
				}
			}
			// Called once per point, including points with no data, so connectors can continue
			// across slots.
			DrawConnector(context, series, ref connectors, visibleBars);
		}
		return result;
	}
}
