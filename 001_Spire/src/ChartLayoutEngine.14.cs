/*
 * Lays out one stacked line series against the other series of its axis group and draws it, then
 * returns records for its data labels. The series list comes from allSeries.atjd, using the axis
 * group and the two 100%-stacked line types. The first pass turns every point of every such series
 * into a screen position. It draws drop lines, markers, error bars and the series line only for
 * the series passed in, but it keeps every series' positions. The second pass walks those
 * positions one category index at a time to draw high-low lines and up/down bars.
 */
using System;
using System.Collections;
using System.Drawing;
using Spire.Presentation.Converter.Cells.Charts.Interface.Enums;

internal partial struct ChartLayoutEngine
{
	internal static ArrayList BuildLabelPositions(RenderContext3 context, ChartSeries2 series, Rectangle bounds, float dropLineEnd, int pointCount)
	{
		ChartModel2 model = series.axun();
		// Both atjd overloads below get these two types, so the group list and stackIndex are
		// built from the same selection.
		ChartType_Chart[] stackedTypes = new ChartType_Chart[2];
		stackedTypes[0] = ChartType_Chart.Line100PercentStacked;
		stackedTypes[1] = ChartType_Chart.Line100PercentStackedWithDataMarkers;
		AxisGroup axisGroup = series.axvd();

		ValueAxis categoryAxis;
		ValueAxis valueAxis;
		if (axisGroup != AxisGroup.Secondary)
		{
			categoryAxis = model.cxg();
			valueAxis = model.cxo();
		}
		else
		{
			categoryAxis = model.cxf();
			valueAxis = model.cxn();
		}

		// A time-scale category axis hands the whole job to BuildSeriesPoints, so nothing below
		// runs, including the high-low lines and up/down bars.
		if (categoryAxis.__n4e07408562bedb8b60ce05c1() == LabelPosition.TimeScale)
		{
			return BuildSeriesPoints(context, series, bounds, dropLineEnd);
		}

		float zeroY;
		// The baseline sits at max/(max-min) of the height. It is measured from the bottom when
		// the flag is true and from the top otherwise. Example: min -50, max 150, Y 0, height 200
		// gives 150/200*200 = 150, so zeroY is 150.
		if (valueAxis.__n2c624232cdd221771294dfbb())
		{
			zeroY = bounds.Bottom - (float)valueAxis.__nb17ef6d19c7a5b1ee83b907c() / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * bounds.Height;
		}
		else
		{
			zeroY = bounds.Y + (float)valueAxis.__nb17ef6d19c7a5b1ee83b907c() / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * bounds.Height;
		}

		ChartBuilder allSeries = model.cxl();
		int seriesCount = allSeries.Count;
		float gapRatio = series.__n4523540f1504cd17100c4835() / 100f;
		double axisMin = valueAxis.__nf5ca38f748a1d6eaf726b8a4();
		double axisMax = valueAxis.__nb17ef6d19c7a5b1ee83b907c();
		bool hasDropLines = series.__n9400f1b21cb527d7fa3d3eab();
		LabelFormat dropLineFormat = series.axuy();
		LabelFormat highLowFormat = series.axuz();
		BarStyle upBars = series.__n4e07408562bedb8b60ce05c1();
		BarStyle downBars = series.axvb();
		ArrayList labels = new ArrayList();

		int divisions;
		// With the flag set, each point gets a slot of its own and is centered in it. Otherwise
		// the first and last points sit on the edges. One point would give 0 divisions, so it is
		// raised to 1 to keep the step finite. Example: width 400 and 5 points gives a step of 80
		// or 100.
		if (categoryAxis.__n5feceb66ffc86f38d952786c() || model.__n624b60c58c9d8bfb6ff1886c())
		{
			divisions = pointCount;
		}
		else
		{
			divisions = pointCount - 1;
			if (divisions == 0)
			{
				divisions = 1;
			}
		}

		double step = (double)bounds.Width / (double)divisions;
		ArrayList seriesPoints = new ArrayList();
		IList groupSeries = allSeries.atjd(axisGroup, stackedTypes);

		for (int seriesPosition = 0; seriesPosition < groupSeries.Count; seriesPosition++)
		{
			ChartSeries2 current = (ChartSeries2)groupSeries[seriesPosition];
			// stackIndex says how many series of groupSeries come before this one in the stack;
			// only those are added into its stacked value.
			int stackIndex = allSeries.atjd(current, axisGroup, stackedTypes);
			int seriesIndex = current.axvf();
			// The pen is replaced by each non-null point's pen below. DrawSeriesLines therefore
			// gets the last non-null point's pen, or the series pen if every point is null.
			Pen pen = PenFactory.amig(current.axur());
			ArrayList points = new ArrayList();
			ArrayList categoryPoints = new ArrayList();
			PointCollection dataPoints = current.axuv();

			double average = 0d;
			int averagedCount = 0;
			for (int pointIndex = 0; pointIndex < pointCount; pointIndex++)
			{
				DataPoint2 dataPoint = dataPoints.ahyk(pointIndex);
				if (dataPoint != null && !dataPoint.__n5feceb66ffc86f38d952786c())
				{
					average += dataPoint.__n3fdba35f04dc8c462986c992();
					averagedCount++;
				}
			}
			// Divides by the number of summed points, so null points and points for which
			// __n5feceb66ffc86f38d952786c() is true are left out.
			if (averagedCount > 0)
			{
				average /= averagedCount;
			}
			// These statistics are used only by StandardDeviation error bars. The sum of squares
			// is divided by pointCount.
			double deviation = 0d;
			for (int pointIndex = 0; pointIndex < pointCount; pointIndex++)
			{
				DataPoint2 dataPoint = dataPoints.ahyk(pointIndex);
				if (dataPoint != null && !dataPoint.__n5feceb66ffc86f38d952786c())
				{
					deviation += (dataPoint.__n3fdba35f04dc8c462986c992() - average) * (dataPoint.__n3fdba35f04dc8c462986c992() - average);
				}
			}
			deviation = Math.Sqrt(deviation / pointCount);

			for (int pointIndex = 0; pointIndex < pointCount; pointIndex++)
			{
				DataPoint2 dataPoint = dataPoints.ahyk(pointIndex);
				// A null slot keeps both lists aligned with pointIndex, so the second pass and
				// DrawSeriesLines can see the gap.
				if (dataPoint == null)
				{
					points.Add(null);
					categoryPoints.Add(null);
					continue;
				}

				pen = PenFactory.amig(dataPoint.ajue());
				// Example: step 100 and index 2 give 201, then 251 when centered, then 261 with
				// bounds.X of 10. When the category flag is true, the value is mirrored from the
				// right edge instead.
				double pointX = (float)step * pointIndex + 1f;
				if (categoryAxis.__n5feceb66ffc86f38d952786c() || model.__n624b60c58c9d8bfb6ff1886c())
				{
					pointX += (float)(step / 2d);
				}
				if (!categoryAxis.__n2c624232cdd221771294dfbb())
				{
					pointX = bounds.X + pointX;
				}
				else
				{
					pointX = bounds.X + bounds.Width - pointX;
				}

				double value = dataPoint.__n3fdba35f04dc8c462986c992();
				double stackedSum = value;
				double totalSum = 0d;
				// stackedSum adds this value to the same-sign values of the series below it in the
				// stack. A non-negative value adds only others above 0, and a negative value adds
				// others at or below 0.
				if (value >= 0d)
				{
					for (int other = 0; other < stackIndex; other++)
					{
						DataPoint2 otherPoint = ((ChartSeries2)groupSeries[other]).axuv().ahyk(pointIndex);
						if (otherPoint != null)
						{
							double otherValue = otherPoint.__n3fdba35f04dc8c462986c992();
							if (otherValue > 0d)
							{
								stackedSum += otherValue;
							}
						}
					}
				}
				else
				{
					for (int other = 0; other < stackIndex; other++)
					{
						DataPoint2 otherPoint = ((ChartSeries2)groupSeries[other]).axuv().ahyk(pointIndex);
						if (otherPoint != null)
						{
							double otherValue = otherPoint.__n3fdba35f04dc8c462986c992();
							if (otherValue <= 0d)
							{
								stackedSum += otherValue;
							}
						}
					}
				}
				// totalSum adds the absolute values of every series at this index, this one
				// included, and is the denominator of the percentage.
				for (int other = 0; other < groupSeries.Count; other++)
				{
					DataPoint2 otherPoint = ((ChartSeries2)groupSeries[other]).axuv().ahyk(pointIndex);
					if (otherPoint != null)
					{
						totalSum += Math.Abs(otherPoint.__n3fdba35f04dc8c462986c992());
					}
				}

				// The offset is the stacked percentage turned into pixels over the axis span.
				// Example: values 30 and 10 stacked give 40/40 = 100%, and an axis of 0..100 with
				// height 200 gives 200 px. When the total is 0 the point stays on the baseline.
				float offset = 0f;
				if (totalSum != 0d)
				{
					offset = (float)Math.Abs(stackedSum) * 100f / (float)totalSum / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * bounds.Height;
				}

				// Error bars come from the series passed in, not from current. They are computed
				// for each group series, but aeov is called only when current is that series.
				DataLabel2 errorBars = series.axup();
				PointF errorBarPoint = new PointF((float)pointX, zeroY);
				float plusLength = 0f;
				float minusLength = 0f;
				// The anchor moves off the baseline in the same direction that pointY does below.
				if (errorBars != null && !dataPoint.__n5feceb66ffc86f38d952786c())
				{
					if (valueAxis.__n2c624232cdd221771294dfbb())
					{
						if (value < 0d)
						{
							errorBarPoint.Y -= offset;
						}
						else
						{
							errorBarPoint.Y += offset;
						}
					}
					else
					{
						if (value < 0d)
						{
							errorBarPoint.Y += offset;
						}
						else
						{
							errorBarPoint.Y -= offset;
						}
					}

					double scaled;
					// tickInterval is the pixel distance between entries of valueAxis.pci. With
					// fewer than two entries it is 0, so every length below except StandardError
					// becomes 0.
					double tickInterval = valueAxis.pci.Count > 1 ? (double)bounds.Height / (valueAxis.pci.Count - 1) : 0d;
					switch (errorBars.__n7902699be42c8a8e46fbbb45())
					{
						// Plus and minus values are read by seriesPosition, and an entry that is
						// missing counts as 0. If a conversion throws, it is logged and
						// customValue keeps its last value. Example: tickInterval 40, value 5 and
						// a divisor of 10 give 20 px.
						case TabStop.Custom:
						{
							double customValue = 0d;
							try
							{
								if (errorBars.__nef2d127de37b942baad06145().Count <= seriesPosition)
								{
									customValue = 0d;
								}
								else
								{
									customValue = Convert.ToDouble(errorBars.__nef2d127de37b942baad06145()[seriesPosition]);
								}
							}
							catch (Exception ex)
							{
								ErrorLogger.aepy(ex);
							}
							scaled = tickInterval * (customValue / valueAxis.__n8527a891e224136950ff32ca());
							// Going through a string gives a float. float.TryParse writes 0 to the
							// length if parsing fails.
							float.TryParse(scaled.ToString(), out plusLength);

							try
							{
								if (errorBars.__ne7f6c011776e8db7cd330b54().Count <= seriesPosition)
								{
									customValue = 0d;
								}
								else
								{
									customValue = Convert.ToDouble(errorBars.__ne7f6c011776e8db7cd330b54()[seriesPosition]);
								}
							}
							catch (Exception ex)
							{
								ErrorLogger.aepy(ex);
							}
							scaled = tickInterval * (customValue / valueAxis.__n8527a891e224136950ff32ca());
							float.TryParse(scaled.ToString(), out minusLength);
							break;
						}
						case TabStop.FixedValue:
							scaled = tickInterval * (errorBars.__n4e07408562bedb8b60ce05c1() / valueAxis.__n8527a891e224136950ff32ca());
							float.TryParse(scaled.ToString(), out plusLength);
							minusLength = plusLength;
							break;
						// The length follows this point's own raw value. Example: value 50, a
						// divisor of 10, 10% and tickInterval 40 give 40*(5*0.1) = 20 px.
						case TabStop.Percentage:
							scaled = tickInterval * (dataPoint.__n3fdba35f04dc8c462986c992() / valueAxis.__n8527a891e224136950ff32ca() * (errorBars.__n4e07408562bedb8b60ce05c1() / 100d));
							float.TryParse(scaled.ToString(), out plusLength);
							minusLength = plusLength;
							break;
						// These bars are centered on the mean's Y, not on the stacked point. They
						// are drawn here, which is why they are left out of the call below.
						case TabStop.StandardDeviation:
						{
							scaled = tickInterval * (deviation * errorBars.__n4e07408562bedb8b60ce05c1() / valueAxis.__n8527a891e224136950ff32ca());
							float.TryParse(scaled.ToString(), out plusLength);
							minusLength = plusLength;
							float meanOffset = (float)(average / (axisMax - axisMin) * bounds.Height);
							float centerY = valueAxis.__n2c624232cdd221771294dfbb() ? zeroY + meanOffset : zeroY - meanOffset;
							if (current.Equals(series))
								errorBars.aeov(new PointF(errorBarPoint.X, centerY), plusLength, minusLength);
							break;
						}
						// These lengths are 1.2 or 0.8 tick intervals, picked by the plot's
						// aspect, and do not depend on the data.
						case TabStop.StandardError:
							if (bounds.Height <= bounds.Width)
							{
								plusLength = (float)(tickInterval * 1.2);
							}
							else
							{
								plusLength = (float)(tickInterval * 0.8);
							}
							minusLength = plusLength;
							break;
					}
				}

				if (current.Equals(series) && !dataPoint.__n5feceb66ffc86f38d952786c() && errorBars != null && errorBars.__n7902699be42c8a8e46fbbb45() != TabStop.StandardDeviation)
				{
					errorBars.aeov(errorBarPoint, plusLength, minusLength);
				}

				float pointY;
				if (valueAxis.__n2c624232cdd221771294dfbb())
				{
					pointY = value < 0d ? zeroY - offset : zeroY + offset;
				}
				else
				{
					pointY = value < 0d ? zeroY + offset : zeroY - offset;
				}

				PointF position = new PointF((float)pointX, pointY);
				categoryPoints.Add(position);
				points.Add(position);
				// Only the series passed in draws its drop line, marker and label record. A label
				// is recorded only when __n5feceb66ffc86f38d952786c() is false.
				if (current.Equals(series))
				{
					if (hasDropLines)
					{
						PenFactory.amif(context, (float)pointX, pointY, (float)pointX, dropLineEnd, dropLineFormat);
					}
					ShapeDrawer2.tfd(context, (float)pointX, pointY, dataPoint.ajub(), (float)dataPoint.ajub().__nd4735e3a265e16eee03f5971());
					if (!dataPoint.__n5feceb66ffc86f38d952786c())
					{
						labels.Add(new object[] { seriesIndex, pointIndex, position, categoryAxis });
					}
				}
			}

			if (current.Equals(series))
			{
				DrawSeriesLines(context, current, points, pen, bounds);
			}
			// seriesPoints keeps group order, so position 0 and the last position supply firstY
			// and lastY below.
			seriesPoints.Add(categoryPoints);
		}

		for (int pointIndex = 0; pointIndex < pointCount; pointIndex++)
		{
			bool hasLowest = false;
			bool hasHighest = false;
			float lowestY = 0f;
			float highestY = 0f;
			float lineX = 0f;
			bool hasFirst = false;
			bool hasLast = false;
			float firstY = 0f;
			float lastY = 0f;

			for (int seriesPosition = 0; seriesPosition < seriesPoints.Count; seriesPosition++)
			{
				ArrayList points = (ArrayList)seriesPoints[seriesPosition];
				if (points.Count <= pointIndex || points[pointIndex] == null)
				{
					continue;
				}

				PointF point = (PointF)points[pointIndex];
				lineX = point.X;
				// lowestY keeps the largest Y and highestY the smallest. Example: Y values 120, 80
				// and 150 end as 150 and 80.
				if (!hasLowest)
				{
					lowestY = point.Y;
					hasLowest = true;
				}
				else if (hasHighest)
				{
					if (lowestY < point.Y)
					{
						lowestY = point.Y;
					}
					if (highestY > point.Y)
					{
						highestY = point.Y;
					}
				}
				else
				{
					if (lowestY < point.Y)
					{
						highestY = lowestY;
						lowestY = point.Y;
					}
					else
					{
						highestY = point.Y;
					}
					hasHighest = true;
				}

				// hasLast needs the last group series at a position other than 0, so it cannot be
				// set with a single series. lineX is the X of the last non-null point seen.
				if (seriesPosition == 0)
				{
					firstY = point.Y;
					hasFirst = true;
				}
				else if (seriesPosition == seriesPoints.Count - 1)
				{
					lastY = point.Y;
					hasLast = true;
				}
			}

			// TryClipLabel's bool result decides whether the line is drawn, and it gets lineX by
			// ref twice.
			if (series.__nf5ca38f748a1d6eaf726b8a4() && hasLowest && hasHighest && TryClipLabel(bounds, ref lineX, ref lowestY, ref lineX, ref highestY))
			{
				PenFactory.amif(context, lineX, lowestY, lineX, highestY, highLowFormat);
			}

			if (series.__n6f4b6612125fb3a0daecd279() && hasFirst && hasLast)
			{
				// The bar width is step/(1+gapRatio), truncated. Example: a step of 100 and a gap
				// of 150% give 40. The bar spans firstY to lastY and uses the downBars format when
				// firstY <= lastY, or the upBars format otherwise.
				int barWidth = (int)(step / (1f + gapRatio));
				RectangleF barBounds = default(RectangleF);
				if (firstY <= lastY)
				{
					barBounds.Width = (float)barWidth;
					barBounds.Height = lastY - firstY;
					barBounds.X = lineX - barBounds.Width / 2f;
					barBounds.Y = firstY;
					FillBarBackground(context, downBars, barBounds);
				}
				else
				{
					barBounds.Width = (float)barWidth;
					barBounds.Height = firstY - lastY;
					barBounds.X = lineX - barBounds.Width / 2f;
					barBounds.Y = lastY;
					FillBarBackground(context, upBars, barBounds);
				}
			}
		}

		// Each record holds seriesIndex, pointIndex, the position and the category axis, and comes
		// only from the series passed in.
		return labels;
	}
}
