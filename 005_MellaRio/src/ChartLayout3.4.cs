/*
 * Computes the rectangles of one series' horizontal bars, with categories stacked down the plot
 * height and values running across its width. The series' axis picks the category axis, the value
 * axis and the category values. Each point gets a slice of its category band based on overlap, gap
 * and the series' place among same-axis bar series. Its length spans from the previous same-sign
 * stack end outward. Error-bar extents go to the series renderer, and bounds are clipped to the
 * plot before label handling. The method returns entries of series index, point index, bounds and
 * side of origin.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial struct ChartLayout3
{
	private static ArrayList LayoutBars(RenderContext context, PlotArea2 plotArea, Series2 series, Rectangle plotRect, float originX)
	{
		AxisKind axisKind = series.agxa();
		TokenKind tokenKind = TokenKind.Bar;
		SeriesCollection2 seriesCollection = plotArea.aleg();

		Canvas2 categoryAxis;
		Canvas2 valueAxis;
		int groupCount;
		ArrayList categoryValues;
		// Each branch reads the same four inputs for its axis: the category axis, the value axis,
		// the number of bar series, and the category values.
		if (axisKind == AxisKind.Primary)
		{
			categoryAxis = plotArea.__n3fdba35f04dc8c462986c992();
			valueAxis = plotArea.alei();
			groupCount = seriesCollection.ovu(AxisKind.Primary, tokenKind);
			categoryValues = LayoutEngine.Flatten(plotArea.aleg().ovr(), plotArea.__n7a61b53701befdae0eeeffae());
		}
		else
		{
			categoryAxis = plotArea.alec();
			valueAxis = plotArea.alej();
			groupCount = seriesCollection.ovu(AxisKind.Secondary, tokenKind);
			categoryValues = LayoutEngine.Flatten(plotArea.aleg().ovt(), plotArea.__n7a61b53701befdae0eeeffae());
		}

		valueAxis.__nf5ca38f748a1d6eaf726b8a4();
		valueAxis.__nb17ef6d19c7a5b1ee83b907c();
		// Both settings are percentages; 50 becomes 0.5.
		float overlap = series.__n4ec9599fc203d176a301536c() / 100f;
		float gapWidth = series.__n4523540f1504cd17100c4835() / 100f;
		ArrayList result = new ArrayList();
		int pointCount = categoryValues.Count;
		ScaleInfo scale = categoryAxis.__nd4735e3a265e16eee03f5971();
		int minimum = (int)categoryAxis.__nf5ca38f748a1d6eaf726b8a4();
		int maximum = (int)categoryAxis.__nb17ef6d19c7a5b1ee83b907c();
		int categoryCount;
		// When either flag is set, both end categories get a band, so 0 to 4 gives 5 bands.
		// Otherwise 0 to 4 gives 4 bands, with a floor of 1 so the division below never divides by
		// zero.
		if (categoryAxis.__n5feceb66ffc86f38d952786c() || plotArea.__ne29c9c180c6279b0b02abd6a())
		{
			categoryCount = LabelLayout.CalculateDateDifference(scale, maximum, minimum, plotArea.__n7a61b53701befdae0eeeffae()) + 1;
		}
		else
		{
			categoryCount = LabelLayout.CalculateDateDifference(scale, maximum, minimum, plotArea.__n7a61b53701befdae0eeeffae());
			if (categoryCount == 0)
			{
				categoryCount = 1;
			}
		}

		double categoryHeight = (double)plotRect.Height / (double)categoryCount;
		ArrayList clippedBounds = new ArrayList();
		for (int index = 0; index < pointCount; index++)
		{
			DataPoint2 point = series.agwr().hiz(index);
			// The band holds groupCount bars, each after the first overlapping the previous by the
			// overlap fraction, plus a gap of gapWidth bar heights. For example, a 100 px band, 3
			// bars, overlap 0 and gap 1.5 gives 100 / 4.5 ≈ 22.2 px.
			float barHeight = (float)(categoryHeight / (groupCount - overlap * (groupCount - 1) + gapWidth));
			float overlapHeight = barHeight * overlap;
			float gapHeight = barHeight * gapWidth;
			int categoryValue = int.Parse(categoryValues[index].ToString());
			categoryValue = LabelLayout.TruncateDateToUnit(scale, categoryValue, plotArea.__n7a61b53701befdae0eeeffae());
			int categoryPosition = LabelLayout.CalculateDateDifference(scale, categoryValue, minimum, plotArea.__n7a61b53701befdae0eeeffae());
			float categoryOffset = (float)(categoryHeight * categoryPosition);
			// Without either flag, the band is shifted back half a band so bars centre on their
			// category value.
			if (!categoryAxis.__n5feceb66ffc86f38d952786c() && !plotArea.__ne29c9c180c6279b0b02abd6a())
			{
				categoryOffset -= (float)(categoryHeight / 2d);
			}

			float barTop = 0f;
			// When this flag is set, bands are laid out downward from the plot's top edge;
			// otherwise upward from the bottom edge.
			if (categoryAxis.__n73475cb40a568e8da8a045ce())
			{
				barTop = (float)(plotRect.Y + categoryOffset + gapHeight / 2f);
			}
			else
			{
				barTop = plotRect.Y + plotRect.Height - barHeight - categoryOffset - gapHeight / 2f;
			}

			IList stackSeries = seriesCollection.ovs(axisKind, new TokenKind[] { tokenKind });
			int seriesPosition = seriesCollection.ovs(series, axisKind, new TokenKind[] { tokenKind });
			// If the series is not among this axis' bar series, the method returns an empty list
			// and discards entries already built.
			if (seriesPosition == -1)
			{
				return new ArrayList();
			}

			int seriesIndex = series.agxc();
			// Each earlier series shifts the bar by the part of a bar not shared through overlap.
			if (categoryAxis.__n73475cb40a568e8da8a045ce())
			{
				barTop += seriesPosition * (barHeight - overlapHeight);
			}
			else
			{
				barTop -= seriesPosition * (barHeight - overlapHeight);
			}

			ArrayList labelBounds = new ArrayList();
			if (point != null)
			{
				double value = point.__n8527a891e224136950ff32ca();
				double stackedValue = value;
				// Positive and negative values stack separately. With earlier values 3 and -2 and
				// an own value of 4, the stacked value is 7.
				if (value >= 0d)
				{
					for (int j = 0; j < seriesPosition; j++)
					{
						DataPoint2 otherPoint = ((Series2)stackSeries[j]).agwr().hiz(index);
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
					for (int j = 0; j < seriesPosition; j++)
					{
						DataPoint2 otherPoint = ((Series2)stackSeries[j]).agwr().hiz(index);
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

				// Pixel lengths scale by the value-axis range: barLength is this bar alone,
				// barPosition is the stack's far end.
				float barLength = (float)Math.Abs(value) / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * plotRect.Width;
				float barPosition = (float)Math.Abs(stackedValue) / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * plotRect.Width;
				bool isEmpty = barLength == 0f;

				BarRenderer renderer = series.agwl();
				PointF anchor = new PointF(originX, barTop + barHeight / 2f);
				double plusAmount = 0d;
				double minusAmount = 0d;
				float plusLength = 0f;
				float minusLength = 0f;
				if (renderer != null)
				{
					// Custom reads per-point amounts, using 0 past the end of a list. Fixed uses
					// one amount for both directions, and Percentage takes that amount as a
					// percent of |value|.
					switch (renderer.__ne7f6c011776e8db7cd330b54())
					{
						case LabelPosition.Custom:
							plusAmount = renderer.__n4b227777d4dd1fc61c6f884f().Count > index ? renderer.yby(renderer.__n4b227777d4dd1fc61c6f884f()[index]) : 0d;
							minusAmount = renderer.__nef2d127de37b942baad06145().Count > index ? renderer.yby(renderer.__nef2d127de37b942baad06145()[index]) : 0d;
							break;
						case LabelPosition.Fixed:
							plusAmount = renderer.__nd4735e3a265e16eee03f5971();
							minusAmount = plusAmount;
							break;
						case LabelPosition.Percentage:
							plusAmount = renderer.__nd4735e3a265e16eee03f5971() * Math.Abs(value) / 100d;
							minusAmount = plusAmount;
							break;
					}

					plusLength = (float)plusAmount / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * plotRect.Width;
					minusLength = (float)minusAmount / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * plotRect.Width;
					// The anchor moves to the stack's far end, and the direction flips when the
					// value axis is reversed.
					if (valueAxis.__n73475cb40a568e8da8a045ce())
					{
						if (value < 0d)
						{
							anchor.X += barPosition;
						}
						else
						{
							anchor.X -= barPosition;
						}
					}
					else
					{
						if (value < 0d)
						{
							anchor.X -= barPosition;
						}
						else
						{
							anchor.X += barPosition;
						}
					}

					renderer.yby(anchor, plusLength, minusLength);
				}

				// This converts the stack end to the bar's left edge. With origin 50, stacked 70
				// and length 40, the bar spans 80 to 120.
				if (valueAxis.__n73475cb40a568e8da8a045ce())
				{
					if (value >= 0d)
					{
						barPosition = originX - barPosition;
					}
					else
					{
						barPosition = originX + barPosition - barLength;
					}
				}
				else
				{
					if (value >= 0d)
					{
						barPosition = originX + barPosition - barLength;
					}
					else
					{
						barPosition = originX - barPosition;
					}
				}

				RectangleF bounds = new RectangleF(barPosition, barTop, barLength, barHeight);
				// Vertical clipping allows 1 px of overshoot at the bottom.
				if (bounds.Y < plotRect.Y)
				{
					bounds.Height -= plotRect.Y - bounds.Y;
					bounds.Y = (float)plotRect.Y;
				}
				if (bounds.Bottom > plotRect.Bottom + 1)
				{
					bounds.Height -= bounds.Bottom - plotRect.Bottom;
				}

				// Only bars touching the plot horizontally are kept, and only one side is trimmed.
				if (bounds.Right >= plotRect.X && bounds.Left <= plotRect.Right)
				{
					if (bounds.X < plotRect.X)
					{
						bounds.Width -= plotRect.X - bounds.X;
						bounds.X = (float)plotRect.X;
					}
					else if (bounds.Right > plotRect.Right)
					{
						bounds.Width -= bounds.Right - plotRect.Right;
					}

					// Bars clipped to less than about a third of their height are dropped; a 22 px
					// bar needs at least 6 px left.
					if (bounds.Height + 1f >= (barHeight - 1f) / 3f)
					{
						if (!isEmpty)
						{
							ClipLabelBounds(context, point, bounds, originX, valueAxis);
						}

						object[] entry = new object[4];
						bool isRightOfOrigin;
						// A zero value whose centre is not left of the origin falls on the side
						// given by the value-axis reversal flag.
						if (bounds.X + bounds.Width / 2f < originX)
						{
							isRightOfOrigin = false;
						}
						else if (value != 0d)
						{
							isRightOfOrigin = true;
						}
						else if (valueAxis.__n73475cb40a568e8da8a045ce())
						{
							isRightOfOrigin = false;
						}
						else
						{
							isRightOfOrigin = true;
						}

						entry[0] = seriesIndex;
						entry[1] = index;
						entry[2] = bounds;
						entry[3] = isRightOfOrigin;
						// Zero-length bars produce no entry but can still add label bounds.
						if (!isEmpty)
						{
							result.Add(entry);
						}

						// Label bounds are stored as pairs of a rectangle followed by its side
						// flag.
						if (series.__nc6f3ac57944a531490cd3990())
						{
							labelBounds.Add(bounds);
							labelBounds.Add(isRightOfOrigin);
						}
					}
				}
			}

			// clippedBounds is passed by reference so it accumulates across all points of the
			// series.
			ClipBounds(context, series, ref clippedBounds, labelBounds);
		}

		return result;
	}
}
