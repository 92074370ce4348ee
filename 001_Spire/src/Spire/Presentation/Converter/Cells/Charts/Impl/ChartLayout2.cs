/*
 * Maps the values of line series in one axis group to pixel positions inside a plot rectangle,
 * stacking each value onto the values of the series listed before it in the same group.
 * LayoutSeries walks every series of the group so that stacked heights and per-category extremes
 * are known. It sets drop lines, error bar anchors and result entries only for the series it was
 * given. A second pass over the per-category positions of all series then builds high-low lines
 * and up/down bars. IntervalHeight supplies the pixel height of one value axis interval for error
 * bar sizes.
 */
using System;
namespace Spire.Presentation.Converter.Cells.Charts.Impl
{
	using System.Collections;
	using System.Collections.Generic;
	using System.Drawing;
	using Spire.Presentation.Converter.Cells.Charts.Impl.DataAccessor;
	using Spire.Presentation.Converter.Cells.Charts.Interface;
	using Spire.Presentation.Converter.Cells.Charts.Interface.Enums;

	/// <summary>
	/// Holds only static layout helpers; the shown methods read or write no instance state.
	/// </summary>
	internal struct ChartLayout2
	{
		/// <summary>
		/// Divides the plot height evenly among the gaps between the value axis's ahxb entries, so
		/// six entries over 300 pixels give five intervals of 60 pixels. With fewer than two
		/// entries it returns 0, and since every error bar size below is a multiple of this, all of
		/// them are then zero.
		/// </summary>
		private static double IntervalHeight(Rectangle bounds, AxisScale2 valueAxis)
		{
			int intervals = valueAxis.ahxb.Count - 1;
			return intervals > 0 ? (double)bounds.Height / intervals : 0d;
		}

		/// Lays out the points of the line series inside the client bounds.
		/// Returns a list of entries that hold the series index, the point index,
		/// the point location and the category axis.
		private static ArrayList LayoutSeries(RenderContext3 context, ChartSeries2 series, Rectangle bounds, float baseline)
		{
			ChartModel chart = series.avkb();
			// The two line types that share stacking; they choose both the list of series walked
			// below and each series' stack index.
			ChartType_Chart[] stackedTypes = new ChartType_Chart[2];
			stackedTypes[0] = ChartType_Chart.LineStacked;
			stackedTypes[1] = ChartType_Chart.LineStackedWithDataMarkers;
			AxisGroup axisGroup = series.avkr();
			ChartBuilder builder = chart.aggy();
			_ = builder.Count;
			// Gap setting in percent as a ratio, so 150 becomes 1.5; it narrows the up/down bars
			// at the end.
			float gapRatio = series.__n4523540f1504cd17100c4835() / 100f;

			AxisScale2 categoryAxis;
			AxisScale2 valueAxis;
			ArrayList categories;
			// Secondary group series use the second pair of axes and the categories collected from
			// avlq; every other group uses the primary pair and avls.
			if (axisGroup != AxisGroup.Secondary)
			{
				categoryAxis = chart.aggt();
				valueAxis = chart.aghb();
				categories = AxisLabelLayout.CollectDescendants(chart.aggy().avls(), chart.__n9f14025af0065b30e47e23eb());
			}
			else
			{
				categoryAxis = chart.__n6b51d431df5d7f141cbececc();
				valueAxis = chart.agha();
				categories = AxisLabelLayout.CollectDescendants(chart.aggy().avlq(), chart.__n9f14025af0065b30e47e23eb());
			}

			// y is the pixel line where value zero sits, measured from the bottom when the value
			// axis flag is set and from the top otherwise. With maximum 10, minimum -5, a plot top
			// of 0 and height 150, zero sits 10/15 of the way down, at y = 100 in the unflagged
			// case.
			float y;
			if (valueAxis.__n2c624232cdd221771294dfbb())
			{
				y = bounds.Bottom - (float)valueAxis.__nb17ef6d19c7a5b1ee83b907c() / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * bounds.Height;
			}
			else
			{
				y = bounds.Y + (float)valueAxis.__nb17ef6d19c7a5b1ee83b907c() / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * bounds.Height;
			}

			double minimum = valueAxis.__nf5ca38f748a1d6eaf726b8a4();
			double maximum = valueAxis.__nb17ef6d19c7a5b1ee83b907c();
			bool showDropLines = series.__n9400f1b21cb527d7fa3d3eab();
			AxisOwner dropLines = series.avkm();
			AxisOwner highLowLines = series.avkn();
			LabelBounds upBars = series.__n4e07408562bedb8b60ce05c1();
			LabelBounds downBars = series.avkp();
			int categoryCount = categories.Count;
			PairedIndex categoryIndex = categoryAxis.__n4523540f1504cd17100c4835();
			int minCategory = (int)categoryAxis.__nf5ca38f748a1d6eaf726b8a4();
			int maxCategory = (int)categoryAxis.__nb17ef6d19c7a5b1ee83b907c();
			int slotCount = 0;
			// The extra slot in the first branch leaves room for points centred in their slots.
			// The fallback to 1 keeps the slot width division from dividing by zero.
			if (categoryAxis.__n5feceb66ffc86f38d952786c() || chart.__n624b60c58c9d8bfb6ff1886c())
			{
				slotCount = ChartLabelLayout.pac(categoryIndex, maxCategory, minCategory, chart.__n9f14025af0065b30e47e23eb()) + 1;
			}
			else
			{
				slotCount = ChartLabelLayout.pac(categoryIndex, maxCategory, minCategory, chart.__n9f14025af0065b30e47e23eb());
				if (slotCount == 0)
				{
					slotCount = 1;
				}
			}

			double slotWidth = (double)bounds.Width / (double)slotCount;
			float barWidth = 0f;
			ArrayList result = new ArrayList();
			ArrayList seriesPoints = new ArrayList();
			// Every series of the group is laid out, not only the given one, because stacking
			// needs the values of the series before it.
			IList allSeries = builder.avlr(axisGroup, stackedTypes);
			for (int seriesIndex = 0; seriesIndex < allSeries.Count; seriesIndex++)
			{
				ChartSeries2 current = (ChartSeries2)allSeries[seriesIndex];
				// Position of the current series among the stacked series; the stacking loops add
				// the values of the series at lower indexes in allSeries.
				int stackIndex = builder.avlr(current, axisGroup, stackedTypes);
				int currentIndex = current.avkt();
				ArrayList points = new ArrayList();
				ArrayList categoryPoints = new ArrayList();
				// Mean of the values whose point exists and is not marked by either flag; only
				// standard deviation error bars use it. With no such points it stays 0.
				double average = 0d;
				int averagedCount = 0;
				for (int rowIndex = 0; rowIndex < categoryCount; rowIndex++)
				{
					DataPoint row = current.avkj().aeoa(rowIndex);
					if (row != null && !row.__n5feceb66ffc86f38d952786c() && !row.__n6b86b273ff34fce19d6b804e())
					{
						average += row.__n3fdba35f04dc8c462986c992();
						averagedCount++;
					}
				}
				if (averagedCount > 0)
				{
					average /= averagedCount;
				}

				for (int pointIndex = 0; pointIndex < categoryCount; pointIndex++)
				{
					DataPoint point = current.avkj().aeoa(pointIndex);
					// Missing or flagged points still add a null to both lists so they stay
					// indexed by category, which the second pass relies on.
					if (point == null || point.__n5feceb66ffc86f38d952786c())
					{
						points.Add(null);
						categoryPoints.Add(null);
						continue;
					}

					// Category labels must parse as integers; a non-numeric label throws here.
					int category = int.Parse(categories[pointIndex].ToString());
					category = ChartLabelLayout.pad(categoryIndex, category, chart.__n9f14025af0065b30e47e23eb());
					int slot = ChartLabelLayout.pac(categoryIndex, category, minCategory, chart.__n9f14025af0065b30e47e23eb());
					float offset = (float)(slotWidth * slot);
					barWidth = (float)(slotWidth * ChartLabelLayout.pac(categoryIndex, ChartLabelLayout.pad(categoryAxis.__n4523540f1504cd17100c4835(), categoryAxis.__ne629fa6598d732768f7c726b(), (int)categoryAxis.__n8527a891e224136950ff32ca(), category, chart.__n9f14025af0065b30e47e23eb()), category, chart.__n9f14025af0065b30e47e23eb()));
					// When either flag is set the point moves to the middle of its slot, matching
					// the extra slot counted above.
					if (categoryAxis.__n5feceb66ffc86f38d952786c() || chart.__n624b60c58c9d8bfb6ff1886c())
					{
						offset += (float)(slotWidth / 2d);
					}

					float x;
					// A flagged category axis mirrors x from the right edge.
					if (categoryAxis.__n2c624232cdd221771294dfbb())
					{
						x = bounds.X + bounds.Width - offset;
					}
					else
					{
						x = bounds.X + offset;
					}

					double value = point.__n3fdba35f04dc8c462986c992();
					double stackedValue = value;
					// Zero and positive values add the positive values of earlier series at the
					// same category, and negative values add the earlier non-positive ones. So 2
					// over an earlier 3 stacks to 5, and -1 over an earlier -2 stacks to -3.
					// Missing earlier points add nothing.
					if (value >= 0d)
					{
						for (int other = 0; other < stackIndex; other++)
						{
							DataPoint below = ((ChartSeries2)allSeries[other]).avkj().aeoa(pointIndex);
							if (below != null)
							{
								double belowValue = below.__n3fdba35f04dc8c462986c992();
								if (belowValue > 0d)
								{
									stackedValue += belowValue;
								}
							}
						}
					}
					else
					{
						for (int other = 0; other < stackIndex; other++)
						{
							DataPoint below = ((ChartSeries2)allSeries[other]).avkj().aeoa(pointIndex);
							if (below != null)
							{
								double belowValue = below.__n3fdba35f04dc8c462986c992();
								if (belowValue <= 0d)
								{
									stackedValue += belowValue;
								}
							}
						}
					}

					// Pixel distance from the zero line, scaled by the full value range; a range
					// of 15, a height of 150 and a stacked value of 5 give 50 pixels.
					float height = (float)Math.Abs(stackedValue) / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * bounds.Height;
					// Error bars come from the given series. While other series are walked, their
					// sizes are still computed, but they are passed on only when current is that
					// series.
					SeriesFormat errorBars = series.avkd();
					PointF anchor = new PointF(x, y);
					float plusSize = 0f;
					float minusSize = 0f;
					if (errorBars != null)
					{
						double size;
						switch (errorBars.__n7902699be42c8a8e46fbbb45())
						{
							// Custom sizes read the plus and minus lists at this point index,
							// using 0 when a list is too short. A conversion failure is logged and
							// leaves errorValue unchanged, so a failing minus entry reuses the
							// plus value.
							case TabStop.Custom:
								double errorValue = 0d;
								try
								{
									if (errorBars.__nef2d127de37b942baad06145().Count <= pointIndex)
									{
										errorValue = 0d;
									}
									else
									{
										errorValue = Convert.ToDouble(errorBars.__nef2d127de37b942baad06145()[pointIndex]);
									}
								}
								catch (Exception ex)
								{
									ErrorLogger.aepy(ex);
								}
								// Turns the error value into pixels as one interval height times
								// the value over the axis divisor, so 60 px times 5/10 gives 30
								// px. A failed parse of its text form leaves the size at 0.
								size = IntervalHeight(bounds, valueAxis) * (errorValue / valueAxis.__n8527a891e224136950ff32ca());
								float.TryParse(size.ToString(), out plusSize);
								try
								{
									if (errorBars.__ne7f6c011776e8db7cd330b54().Count <= pointIndex)
									{
										errorValue = 0d;
									}
									else
									{
										errorValue = Convert.ToDouble(errorBars.__ne7f6c011776e8db7cd330b54()[pointIndex]);
									}
								}
								catch (Exception ex)
								{
									ErrorLogger.aepy(ex);
								}
								size = IntervalHeight(bounds, valueAxis) * (errorValue / valueAxis.__n8527a891e224136950ff32ca());
								float.TryParse(size.ToString(), out minusSize);
								break;
							case TabStop.Fixed:
								size = IntervalHeight(bounds, valueAxis) * (errorBars.__n4e07408562bedb8b60ce05c1() / valueAxis.__n8527a891e224136950ff32ca());
								float.TryParse(size.ToString(), out plusSize);
								minusSize = plusSize;
								break;
							case TabStop.Percentage:
								// Scales the point's own value by the percentage, not its stacked
								// value.
								size = IntervalHeight(bounds, valueAxis) * (point.__n3fdba35f04dc8c462986c992() / valueAxis.__n8527a891e224136950ff32ca() * (errorBars.__n4e07408562bedb8b60ce05c1() / 100d));
								float.TryParse(size.ToString(), out plusSize);
								minusSize = plusSize;
								break;
							// Standard deviation bars are centred on the series average rather
							// than on the point, measured up from the baseline argument.
							case TabStop.StandardDeviation:
								size = IntervalHeight(bounds, valueAxis) * errorBars.__n4e07408562bedb8b60ce05c1();
								float.TryParse(size.ToString(), out plusSize);
								minusSize = plusSize;
								float averageY = baseline - (float)(average / (maximum - minimum) * bounds.Height);
								PointF averagePoint = new PointF(anchor.X, averageY);
								if (current.Equals((object)series))
								{
									errorBars.rcv(averagePoint, plusSize, minusSize);
								}
								break;
							case TabStop.StandardError:
								// Standard error uses a fixed multiple of one interval: 1.2 when
								// the plot is no taller than it is wide, else 0.8.
								if (bounds.Height <= bounds.Width)
								{
									plusSize = (float)(IntervalHeight(bounds, valueAxis) * 1.2);
								}
								else
								{
									plusSize = (float)(IntervalHeight(bounds, valueAxis) * 0.8);
								}
								minusSize = plusSize;
								break;
						}

						// For every other kind the anchor moves from the zero line to the point,
						// using the same direction rule as pointY below.
						if (errorBars.__n7902699be42c8a8e46fbbb45() != TabStop.StandardDeviation)
						{
							if (valueAxis.__n2c624232cdd221771294dfbb())
							{
								if (value < 0d)
								{
									anchor.Y -= height;
								}
								else
								{
									anchor.Y += height;
								}
							}
							else
							{
								if (value < 0d)
								{
									anchor.Y += height;
								}
								else
								{
									anchor.Y -= height;
								}
							}
						}
					}

					if (current.Equals((object)series) && errorBars != null && errorBars.__n7902699be42c8a8e46fbbb45() != TabStop.StandardDeviation)
					{
						errorBars.rcv(anchor, plusSize, minusSize);
					}

					// Positive values move up from the zero line on an unflagged value axis and
					// down on a flagged one; y = 100 with height 50, a positive value and no flag
					// gives 50.
					float pointY;
					if (valueAxis.__n2c624232cdd221771294dfbb())
					{
						pointY = value < 0d ? y - height : y + height;
					}
					else
					{
						pointY = value < 0d ? y + height : y - height;
					}

					PointF location = new PointF(x, pointY);
					categoryPoints.Add(location);
					// points is kept ordered by x for line drawing: a location goes before the
					// first non-null entry with a larger x, or at the end, and nulls stay where
					// they fell.
					if (points.Count == 0)
					{
						points.Add(location);
					}
					else
					{
						int insertAt = 0;
						for (; insertAt < points.Count; insertAt++)
						{
							if (points[insertAt] != null && location.X < ((PointF)points[insertAt]).X)
							{
								points.Insert(insertAt, location);
								break;
							}
						}
						if (insertAt == points.Count)
						{
							points.Add(location);
						}
					}

					if (current.Equals((object)series))
					{
						if (showDropLines)
						{
							// Drop lines run from the point to the baseline argument, not to the
							// zero line y.
							dropLines.__n5feceb66ffc86f38d952786c(x, pointY, x, baseline);
						}
						point.amhx().atgu(x, pointY);
						object[] entry = new object[4];
						entry[0] = currentIndex;
						entry[1] = pointIndex;
						entry[2] = location;
						entry[3] = categoryAxis;
						result.Add(entry);
					}
				}

				if (current.Equals((object)series))
				{
					// Only the given series hands its x-sorted points to DrawSeriesLines.
					DrawSeriesLines(context, current, points, bounds);
				}
				seriesPoints.Add(categoryPoints);
			}

			// For each category, finds the largest and smallest pixel y over all series that have
			// a point there, plus the y of the first and the last series. centerX ends as the x of
			// the last series found.
			for (int category = 0; category < categoryCount; category++)
			{
				bool hasMax = false;
				bool hasMin = false;
				float maxY = 0f;
				float minY = 0f;
				float centerX = 0f;
				bool hasFirst = false;
				bool hasLast = false;
				float firstY = 0f;
				float lastY = 0f;
				for (int s = 0; s < seriesPoints.Count; s++)
				{
					ArrayList points = (ArrayList)seriesPoints[s];
					if (points.Count <= category || points[category] == null)
					{
						continue;
					}
					PointF p = (PointF)points[category];
					centerX = p.X;
					if (!hasMax)
					{
						maxY = p.Y;
						hasMax = true;
					}
					else if (!hasMin)
					{
						if (maxY < p.Y)
						{
							minY = maxY;
							maxY = p.Y;
						}
						else
						{
							minY = p.Y;
						}
						hasMin = true;
					}
					else
					{
						if (maxY < p.Y)
						{
							maxY = p.Y;
						}
						if (minY > p.Y)
						{
							minY = p.Y;
						}
					}

					// First and last are tied to series 0 and to the final series. With a single
					// series only the first is set, so no bar is built.
					if (s == 0)
					{
						firstY = p.Y;
						hasFirst = true;
					}
					else if (s == seriesPoints.Count - 1)
					{
						lastY = p.Y;
						hasLast = true;
					}
				}

				if (series.__nf5ca38f748a1d6eaf726b8a4() && hasMax && hasMin)
				{
					highLowLines.__n5feceb66ffc86f38d952786c(centerX, maxY, centerX, minY);
				}

				if (series.__n6f4b6612125fb3a0daecd279() && hasFirst && hasLast)
				{
					// barWidth holds the value from the last point laid out; 40 px with gapRatio
					// 1.5 gives 40 / 2.5 = 16 px after truncation.
					int barPixels = (int)(barWidth / (1f + gapRatio));
					RectangleF bar = new RectangleF();
					// When the first series sits above or level with the last in pixel terms, the
					// rectangle goes to downBars, otherwise to upBars. Either way it spans the two
					// y values and is centred on centerX.
					if (firstY <= lastY)
					{
						bar.Width = (float)barPixels;
						bar.Height = lastY - firstY;
						bar.X = centerX - bar.Width / 2f;
						bar.Y = firstY;
						FitLabelRect(context, downBars, bar);
					}
					else
					{
						bar.Width = (float)barPixels;
						bar.Height = firstY - lastY;
						bar.X = centerX - bar.Width / 2f;
						bar.Y = lastY;
						FitLabelRect(context, upBars, bar);
					}
				}
			}

			return result;
		}
	}
}
