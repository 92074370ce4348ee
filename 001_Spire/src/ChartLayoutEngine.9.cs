internal partial struct ChartLayoutEngine
{
    /// <summary>
    /// Lays out every point of one stacked-column series inside bounds and returns the label
    /// entries. Each entry is an object[5] of series index, point index, bar rectangle, category
    /// axis and an above-baseline flag. Along the way it draws each bar through DrawBarSegment,
    /// places error bars through the series' axup() object, and hands leader points to
    /// DrawLeaderLines once per point.
    /// </summary>
    private static System.Collections.ArrayList BuildSeriesShapes(RenderContext3 context, ChartSeries2 series, System.Drawing.Rectangle bounds)
	{
		ChartModel2 model = series.axun();
		AxisGroup axisGroup = series.axvd();
		// The chart type is fixed to ColumnStacked, so the series count and the stacking order
		// below only consider stacked-column series of the same axis group.
		Spire.Presentation.Converter.Cells.Charts.Interface.Enums.ChartType_Chart chartType = Spire.Presentation.Converter.Cells.Charts.Interface.Enums.ChartType_Chart.ColumnStacked;
		ChartBuilder seriesCollection = model.cxl();
		// Overlap and gap width are read as percentages, so a stored 100 becomes 1.0 and 150
		// becomes 1.5.
		float overlap = series.__n4ec9599fc203d176a301536c() / 100f;
		float gapWidth = series.__n4523540f1504cd17100c4835() / 100f;
		ValueAxis categoryAxis;
		ValueAxis valueAxis;
		int groupSeriesCount;
		System.Collections.ArrayList categories;
		if (axisGroup != AxisGroup.Primary)
		{
			categoryAxis = model.cxg();
			valueAxis = model.cxo();
			groupSeriesCount = seriesCollection.atjf(AxisGroup.Secondary, chartType);
			categories = ChartLayoutHelper.BuildNestedList((System.Collections.IList)model.cxl().atje(), series.axun().__n9f14025af0065b30e47e23eb());
		}
		else
		{
			categoryAxis = model.cxf();
			valueAxis = model.cxn();
			groupSeriesCount = seriesCollection.atjf(AxisGroup.Primary, chartType);
			categories = ChartLayoutHelper.BuildNestedList((System.Collections.IList)model.cxl().atjc(), series.axun().__n9f14025af0065b30e47e23eb());
		}
		float baseline;
		// baseline is the pixel row of value zero: axisMax / (axisMax - axisMin) of the height,
		// measured from the bottom when the flag is set and from the top otherwise. For example,
		// min -10, max 30, height 200 and Y 0 give 30 / 40 * 200 = 150 from the top.
		if (valueAxis.__n2c624232cdd221771294dfbb())
		{
			baseline = bounds.Bottom - (float)valueAxis.__nb17ef6d19c7a5b1ee83b907c() / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * bounds.Height;
		}
		else
		{
			baseline = bounds.Y + (float)valueAxis.__nb17ef6d19c7a5b1ee83b907c() / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * bounds.Height;
		}
		double axisMin = valueAxis.__nf5ca38f748a1d6eaf726b8a4();
		double axisMax = valueAxis.__nb17ef6d19c7a5b1ee83b907c();
		System.Collections.ArrayList labels = new System.Collections.ArrayList();
		int pointCount = categories.Count;
		PairedIndex baseUnit = categoryAxis.__n4523540f1504cd17100c4835();
		int axisStart = (int)categoryAxis.__nf5ca38f748a1d6eaf726b8a4();
		int axisEnd = (int)categoryAxis.__nb17ef6d19c7a5b1ee83b907c();
		int slotCount;
		// With either flag set, one extra slot is added to the date difference. Otherwise the
		// count is forced to at least 1, so slotWidth never divides by zero.
		if (categoryAxis.__n5feceb66ffc86f38d952786c() || model.__n624b60c58c9d8bfb6ff1886c())
		{
			slotCount = ChartLabelLayout3.CalculateDateDifference(baseUnit, axisEnd, axisStart, series.axun().__n9f14025af0065b30e47e23eb()) + 1;
		}
		else
		{
			slotCount = ChartLabelLayout3.CalculateDateDifference(baseUnit, axisEnd, axisStart, series.axun().__n9f14025af0065b30e47e23eb());
			if (slotCount == 0)
			{
				slotCount = 1;
			}
		}
		// For example, a width of 400 over 4 slots gives 100 pixels per category.
		double slotWidth = (double)bounds.Width / (double)slotCount;
		System.Collections.ArrayList leaderLines = new System.Collections.ArrayList();
		// The series average is only used by the StandardDeviation error-bar case.
		double average = 0d;
		int averageCount = 0;
		for (int index = 0; index < pointCount; index++)
		{
			DataPoint2 point = series.axuv().ahyk(index);
			if (point != null && !point.__n5feceb66ffc86f38d952786c())
			{
				average += point.__n3fdba35f04dc8c462986c992();
				averageCount++;
			}
		}
		// The average divides by the number of points summed, so null or flagged points do not
		// count in the denominator.
		if (averageCount > 0)
		{
			average /= averageCount;
		}
		for (int pointIndex = 0; pointIndex < pointCount; pointIndex++)
		{
			DataPoint2 dataPoint = series.axuv().ahyk(pointIndex);
			// A slot holds groupSeriesCount bars, each overlapping its neighbour by the overlap
			// fraction, plus one gap measured in bar widths. For example, slot 100, 3 series,
			// overlap 1 and gap 1.5 give 100 / (3 - 2 + 1.5) = 40, with a gap of 60.
			float barWidth = (float)(slotWidth / (groupSeriesCount - overlap * (groupSeriesCount - 1) + gapWidth));
			float overlapWidth = barWidth * overlap;
			float gap = barWidth * gapWidth;
			// Each category entry must parse as an int, or int.Parse throws.
			int category = int.Parse(categories[pointIndex].ToString());
			category = ChartLabelLayout3.TruncateDateToUnit(baseUnit, category, series.axun().__n9f14025af0065b30e47e23eb());
			int offsetSlots = ChartLabelLayout3.CalculateDateDifference(baseUnit, category, axisStart, series.axun().__n9f14025af0065b30e47e23eb());
			float offset = (float)(slotWidth * offsetSlots);
			// Without the extra slot added in the slot count, points sit half a slot earlier.
			if (!categoryAxis.__n5feceb66ffc86f38d952786c() && !model.__n624b60c58c9d8bfb6ff1886c())
			{
				offset -= (float)(slotWidth / 2d);
			}
			float left;
			// When the category-axis flag is set, bars are placed from the right edge inward
			// instead of from the left, with one pixel of padding either way.
			if (!categoryAxis.__n2c624232cdd221771294dfbb())
			{
				left = bounds.X + offset + gap / 2f + 1f;
			}
			else
			{
				left = bounds.X + bounds.Width - offset - gap / 2f - barWidth - 1f;
			}
			System.Collections.IList stackedSeries = seriesCollection.atjd(axisGroup, new Spire.Presentation.Converter.Cells.Charts.Interface.Enums.ChartType_Chart[] { chartType });
			int seriesPosition = seriesCollection.atjd(series, axisGroup, new Spire.Presentation.Converter.Cells.Charts.Interface.Enums.ChartType_Chart[] { chartType });
			// A series not found among the stacked series returns the labels collected so far,
			// which also skips leader lines for the remaining points.
			if (seriesPosition == -1)
			{
				return labels;
			}
			int seriesIndex = series.axvf();
			if (!categoryAxis.__n2c624232cdd221771294dfbb())
			{
				// Each earlier stacked series shifts the bar by barWidth minus the overlap, so
				// with overlap 1 every stacked series shares the same x.
				left += seriesPosition * (barWidth - overlapWidth);
			}
			else
			{
				left -= seriesPosition * (barWidth - overlapWidth);
			}
			System.Collections.ArrayList leaderPoints = new System.Collections.ArrayList();
			if (dataPoint != null)
			{
				double value = dataPoint.__n3fdba35f04dc8c462986c992();
				double stackedValue = value;
				// Positive and negative values stack separately. A value of zero or more adds only
				// the positive values below it; a negative one adds only the non-positive values.
				// For example, with 5 and -3 below, a value of 4 stacks to 9 and a value of -2
				// stacks to -5.
				if (value >= 0d)
				{
					for (int below = 0; below < seriesPosition; below++)
					{
						DataPoint2 belowPoint = ((ChartSeries2)stackedSeries[below]).axuv().ahyk(pointIndex);
						if (belowPoint != null)
						{
							double belowValue = belowPoint.__n3fdba35f04dc8c462986c992();
							if (belowValue > 0d)
							{
								stackedValue += belowValue;
							}
						}
					}
				}
				else
				{
					for (int below = 0; below < seriesPosition; below++)
					{
						DataPoint2 belowPoint = ((ChartSeries2)stackedSeries[below]).axuv().ahyk(pointIndex);
						if (belowPoint != null)
						{
							double belowValue = belowPoint.__n3fdba35f04dc8c462986c992();
							if (belowValue <= 0d)
							{
								stackedValue += belowValue;
							}
						}
					}
				}
				// Both values are converted to pixels at height / (max - min). With a range of 40
				// and a height of 200, value 4 stacked to 9 gives barHeight 20 and barTop 45.
				float barHeight = (float)System.Math.Abs(value) / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * bounds.Height;
				float barTop = (float)System.Math.Abs(stackedValue) / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * bounds.Height;
				bool isEmpty = false;
				if (barHeight == 0f)
				{
					isEmpty = true;
				}
				DataLabel2 errorBars = series.axup();
				System.Drawing.PointF anchor = new System.Drawing.PointF(left + barWidth / 2f, baseline);
				float plusLength = 0f;
				float minusLength = 0f;
				if (errorBars != null)
				{
					double length;
					// tickInterval is the pixel distance between the pci entries, for example 200
					// / (5 - 1) = 50. With fewer than two entries it is 0, which makes the
					// computed lengths zero.
					double tickInterval = valueAxis.pci.Count > 1 ? (double)bounds.Height / (valueAxis.pci.Count - 1) : 0d;
					switch (errorBars.__n7902699be42c8a8e46fbbb45())
					{
						case TabStop.Custom:
						{
							double customValue = 0d;
							try
							{
								// A missing entry counts as 0. A failed conversion is logged and
								// leaves customValue unchanged.
								customValue = errorBars.__nef2d127de37b942baad06145().Count <= pointIndex ? 0d : System.Convert.ToDouble(errorBars.__nef2d127de37b942baad06145()[pointIndex]);
							}
							catch (System.Exception exception)
							{
								ErrorLogger.aepy(exception);
							}
							// Each error-bar value is scaled by tickInterval over the axis
							// divisor. For example, 10 / 5 * 50 gives 100 pixels.
							length = tickInterval * (customValue / valueAxis.__n8527a891e224136950ff32ca());
							// The length goes through a string round trip. If the parse fails, the
							// length becomes 0.
							float.TryParse(length.ToString(), out plusLength);
							try
							{
								customValue = errorBars.__ne7f6c011776e8db7cd330b54().Count <= pointIndex ? 0d : System.Convert.ToDouble(errorBars.__ne7f6c011776e8db7cd330b54()[pointIndex]);
							}
							catch (System.Exception exception)
							{
								ErrorLogger.aepy(exception);
							}
							length = tickInterval * (customValue / valueAxis.__n8527a891e224136950ff32ca());
							float.TryParse(length.ToString(), out minusLength);
							break;
						}
						case TabStop.FixedValue:
							length = tickInterval * (errorBars.__n4e07408562bedb8b60ce05c1() / valueAxis.__n8527a891e224136950ff32ca());
							float.TryParse(length.ToString(), out plusLength);
							minusLength = plusLength;
							break;
						case TabStop.Percentage:
							// The percentage case takes that share of the point's own value.
							length = tickInterval * (dataPoint.__n3fdba35f04dc8c462986c992() / valueAxis.__n8527a891e224136950ff32ca() * (errorBars.__n4e07408562bedb8b60ce05c1() / 100d));
							float.TryParse(length.ToString(), out plusLength);
							minusLength = plusLength;
							break;
						case TabStop.StandardDeviation:
						{
							// The StandardDeviation case uses the series average and is drawn here
							// at averageY, so the generic anchor placement below skips it.
							length = tickInterval * average * errorBars.__n4e07408562bedb8b60ce05c1();
							float.TryParse(length.ToString(), out plusLength);
							minusLength = plusLength;
							float averageY = (float)(average / (axisMax - axisMin) * bounds.Height) - bounds.Y / pointCount;
							errorBars.aeov(new System.Drawing.PointF(anchor.X, averageY), plusLength, minusLength);
							break;
						}
						case TabStop.StandardError:
							// The StandardError case uses fixed lengths: 1.2 tick intervals when
							// the area is no taller than wide, 0.8 otherwise.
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
					if (errorBars.__n7902699be42c8a8e46fbbb45() != TabStop.StandardDeviation)
					{
						// The anchor moves from the baseline to the far end of the stack, with
						// direction chosen by the value-axis flag and the value's sign.
						if (valueAxis.__n2c624232cdd221771294dfbb())
						{
							if (value < 0d)
							{
								anchor.Y -= barTop;
							}
							else
							{
								anchor.Y += barTop;
							}
						}
						else
						{
							if (value < 0d)
							{
								anchor.Y += barTop;
							}
							else
							{
								anchor.Y -= barTop;
							}
						}
						errorBars.aeov(anchor, plusLength, minusLength);
					}
				}
				// barTop turns from a distance into the rectangle's top row. Unflagged, with
				// baseline 150: a positive value gives 150 - 45 = 105, covering 105 to 125; a
				// negative one gives 150 + 45 - 20 = 175.
				if (valueAxis.__n2c624232cdd221771294dfbb())
				{
					if (value < 0d)
					{
						barTop = baseline - barTop;
					}
					else
					{
						barTop = baseline + barTop - barHeight;
					}
				}
				else
				{
					if (value < 0d)
					{
						barTop = baseline + barTop - barHeight;
					}
					else
					{
						barTop = baseline - barTop;
					}
				}
				// One pixel comes off when ajue().avpg() is true, offsetting the extra pixel added
				// to the rectangle's height.
				if (dataPoint.ajue().avpg())
				{
					barHeight--;
				}
				System.Drawing.RectangleF barBounds = new System.Drawing.RectangleF(left, barTop, barWidth, barHeight + 1f);
				// The top is clipped to bounds, while the bottom is only trimmed once it passes
				// bounds.Bottom + 1.
				if (barBounds.Y < bounds.Y)
				{
					barBounds.Height -= bounds.Y - barBounds.Y;
					barBounds.Y = bounds.Y;
				}
				if (barBounds.Bottom > bounds.Bottom + 1)
				{
					barBounds.Height -= barBounds.Bottom - bounds.Bottom;
				}
				// Bars wholly outside the plot horizontally are skipped; a partly visible bar is
				// clipped on its overflowing side.
				if (barBounds.Right >= bounds.X && barBounds.Left <= bounds.Right)
				{
					if (barBounds.X < bounds.X)
					{
						barBounds.Width -= bounds.X - barBounds.X;
						barBounds.X = bounds.X;
					}
					else if (barBounds.Right > bounds.Right)
					{
						barBounds.Width -= barBounds.Right - bounds.Right;
					}
					// Only bars keeping roughly a third of barWidth get drawn or labelled. For a
					// 40-pixel bar the threshold is 13, so the clipped width must be at least 12.
					if (barBounds.Width + 1f >= (barWidth - 1f) / 3f)
					{
						// Zero-height bars are not drawn but still produce label and leader
						// entries.
						if (!isEmpty)
						{
							DrawBarSegment(context, dataPoint, barBounds, model.__ne7f6c011776e8db7cd330b54(series.__n7a61b53701befdae0eeeffae()).pao(seriesIndex), baseline, valueAxis);
						}
						object[] labelInfo = new object[5];
						bool aboveBaseline;
						// The label side follows the bar's centre against the baseline. A zero
						// value falls back on the value-axis flag.
						if (barBounds.Y + barBounds.Height / 2f < baseline)
						{
							aboveBaseline = true;
						}
						else if (value != 0d)
						{
							aboveBaseline = false;
						}
						else
						{
							aboveBaseline = !valueAxis.__n2c624232cdd221771294dfbb();
						}
						labelInfo[0] = seriesIndex;
						labelInfo[1] = pointIndex;
						labelInfo[2] = barBounds;
						labelInfo[3] = categoryAxis;
						labelInfo[4] = aboveBaseline;
						// Points with the flag set get no label entry, though their leader points
						// are still recorded.
						if (!dataPoint.__n5feceb66ffc86f38d952786c())
						{
							labels.Add(labelInfo);
						}
						if (series.__neb1e33e8a81b697b75855af6())
						{
							leaderPoints.Add(barBounds);
							leaderPoints.Add(aboveBaseline);
						}
					}
				}
			}
			// This runs for every point, even with no leader points. leaderLines is passed by ref,
			// so its contents carry over from point to point.
			DrawLeaderLines(context, series, ref leaderLines, leaderPoints);
		}
		return labels;
	}
}
