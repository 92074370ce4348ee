internal partial struct ChartLayout
{

	/// <summary>
	/// Builds the label rows for one stacked bar series: it lays out each point's bar in its
	/// category slot, stacks it on the same-sign values of earlier series of the same chart type,
	/// clips it to bounds, draws error bars and the bar, and returns object[5] rows (series order,
	/// point index, unclipped rectangle, category axis, above-baseline flag); if the series is
	/// missing from its collection it returns only the rows gathered so far.
	/// </summary>
	private static System.Collections.ArrayList BuildLabelRows(RenderContext2 context, DataSeries series, System.Drawing.Rectangle bounds)
	{
		AxisScale categoryAxis = null;
		AxisScale valueAxis = null;
		int seriesCount = 0;
		System.Collections.ArrayList categories = null;
		ChartModel chart = series.agxe();
		LegendPosition axisGroup = series.agxv();
		TokenKind chartType = TokenKind.BarStacked;
		SeriesCollection2 seriesCollection = chart.alfb();
		// Both settings are stored as percentages, so 50 becomes 0.5 and is later used as a
		// multiple of one bar width.
		float overlap = series.__n4ec9599fc203d176a301536c() / 100f;
		float gapWidth = series.__n4523540f1504cd17100c4835() / 100f;
		// Any group other than Secondary falls through to the primary axes and primary category
		// list.
		if (axisGroup != LegendPosition.Secondary)
		{
			categoryAxis = chart.alex();
			valueAxis = chart.alfe();
			seriesCount = seriesCollection.owp(LegendPosition.Primary, chartType);
			categories = AxisLabelLayout.CollectDescendants(chart.alfb().owo(), chart.__n7a61b53701befdae0eeeffae());
		}
		else
		{
			categoryAxis = chart.__n3fdba35f04dc8c462986c992();
			valueAxis = chart.alfd();
			seriesCount = seriesCollection.owp(LegendPosition.Secondary, chartType);
			categories = AxisLabelLayout.CollectDescendants(chart.alfb().owm(), chart.__n7a61b53701befdae0eeeffae());
		}
		float baseLine;
		// The baseline is the pixel row of zero, at max/(max-min) of the height: max 100, min -50
		// and height 300 put it 200 pixels from Bottom when the flag is true, or from Y otherwise.
		if (valueAxis.__n73475cb40a568e8da8a045ce())
		{
			baseLine = bounds.Bottom - (float)valueAxis.__nb17ef6d19c7a5b1ee83b907c() / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * bounds.Height;
		}
		else
		{
			baseLine = bounds.Y + (float)valueAxis.__nb17ef6d19c7a5b1ee83b907c() / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * bounds.Height;
		}
		System.Collections.ArrayList rows = new System.Collections.ArrayList();
		int pointCount = categories.Count;
		AxisScale2 dateScale = categoryAxis.__nd4735e3a265e16eee03f5971();
		int minCategory = (int)categoryAxis.__nf5ca38f748a1d6eaf726b8a4();
		int maxCategory = (int)categoryAxis.__nb17ef6d19c7a5b1ee83b907c();
		int categorySlots;
		// Under either flag the slot count is the date difference plus one, so a difference of 4
		// gives 5 slots; otherwise it is the bare difference, raised to 1 so the division below
		// never meets zero.
		if (categoryAxis.__n5feceb66ffc86f38d952786c() || chart.__ne29c9c180c6279b0b02abd6a())
		{
			categorySlots = LabelLayout2.DateDifference(dateScale, maxCategory, minCategory, chart.__n7a61b53701befdae0eeeffae()) + 1;
		}
		else
		{
			categorySlots = LabelLayout2.DateDifference(dateScale, maxCategory, minCategory, chart.__n7a61b53701befdae0eeeffae());
			if (categorySlots == 0)
			{
				categorySlots = 1;
			}
		}
		double slotWidth = (double)bounds.Width / (double)categorySlots;
		System.Collections.ArrayList clipped = new System.Collections.ArrayList();
		for (int index = 0; index < pointCount; index++)
		{
			DataPoint2 point = series.agxm().hju(index);
			// Each slot holds seriesCount bars that overlap by a fraction, plus one gap: slotWidth
			// 100, two series, overlap 0 and gap 1.5 give 100/3.5, about 28.6 pixels.
			float barWidth = (float)(slotWidth / (seriesCount - overlap * (seriesCount - 1) + gapWidth));
			float overlapWidth = barWidth * overlap;
			float gapSpace = barWidth * gapWidth;
			// Category entries must parse as integers; any other text throws FormatException.
			int category = int.Parse(categories[index].ToString());
			category = LabelLayout2.ResolveDatePeriodStart(dateScale, category, chart.__n7a61b53701befdae0eeeffae());
			int slot = LabelLayout2.DateDifference(dateScale, category, minCategory, chart.__n7a61b53701befdae0eeeffae());
			float slotOffset = (float)(slotWidth * slot);
			// Without either flag the slots are shifted back half a width, so a category's bars
			// centre on its tick rather than start at it.
			if (!categoryAxis.__n5feceb66ffc86f38d952786c() && !chart.__ne29c9c180c6279b0b02abd6a())
			{
				slotOffset -= (float)(slotWidth / 2d);
			}
			float left;
			// When the category axis flag is true the bars are laid out from the right edge
			// leftward; both sides keep a one-pixel inset.
			if (!categoryAxis.__n73475cb40a568e8da8a045ce())
			{
				left = bounds.X + slotOffset + gapSpace / 2f + 1f;
			}
			else
			{
				left = bounds.X + bounds.Width - slotOffset - gapSpace / 2f - barWidth - 1f;
			}
			System.Collections.IList sameTypeSeries = seriesCollection.own(axisGroup, new TokenKind[] { chartType });
			int seriesIndex = seriesCollection.own(series, axisGroup, new TokenKind[] { chartType });
			// A series not found among its same-type siblings ends the whole method, and
			// ClipBarsToBounds is not called for this point.
			if (seriesIndex == -1)
			{
				return rows;
			}
			int seriesOrder = series.agxx();
			if (!categoryAxis.__n73475cb40a568e8da8a045ce())
			{
				left += seriesIndex * (barWidth - overlapWidth);
			}
			else
			{
				left -= seriesIndex * (barWidth - overlapWidth);
			}
			System.Collections.ArrayList clipRects = new System.Collections.ArrayList();
			if (point != null)
			{
				double value = point.__n8527a891e224136950ff32ca();
				double stackedValue = value;
				// Positive values stack on the positive values of earlier series and negative ones
				// on their non-positive values: earlier values 3 and -2 with this value 4 give a
				// stacked value of 7.
				if (value >= 0d)
				{
					for (int other = 0; other < seriesIndex; other++)
					{
						DataPoint2 otherPoint = ((DataSeries)sameTypeSeries[other]).agxm().hju(index);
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
						DataPoint2 otherPoint = ((DataSeries)sameTypeSeries[other]).agxm().hju(index);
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
				// Both lengths are scaled by the value axis span; top here is the distance from
				// the baseline to the far end of the stack, not yet a pixel row.
				float barHeight = (float)System.Math.Abs(value) / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * bounds.Height;
				float top = (float)System.Math.Abs(stackedValue) / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * bounds.Height;
				bool isEmpty = barHeight == 0f;
				SeriesErrorBars errorBars = series.agxg();
				if (errorBars != null && errorBars.__n4e07408562bedb8b60ce05c1() != FlagKind.None)
				{
					// The error bar anchor starts at the bar's centre on the baseline and is moved
					// by top to the far end of the stack.
					System.Drawing.PointF errorPoint = new System.Drawing.PointF(left + barWidth / 2f, baseLine);
					double plusValue = 0d;
					double minusValue = 0d;
					// Custom reads per-point values and uses 0 where a list is too short;
					// Percentage takes a share of |value|, so 10 with value -40 gives 4; any other
					// mode leaves both at 0.
					switch (errorBars.__ne7f6c011776e8db7cd330b54())
					{
					case LabelMode.Custom:
						if (errorBars.__n4b227777d4dd1fc61c6f884f().Count > index)
						{
							plusValue = errorBars.yct(errorBars.__n4b227777d4dd1fc61c6f884f()[index]);
						}
						else
						{
							plusValue = 0d;
						}
						if (errorBars.__nef2d127de37b942baad06145().Count > index)
						{
							minusValue = errorBars.yct(errorBars.__nef2d127de37b942baad06145()[index]);
						}
						else
						{
							minusValue = 0d;
						}
						break;
					case LabelMode.Fixed:
						plusValue = errorBars.__nd4735e3a265e16eee03f5971();
						minusValue = plusValue;
						break;
					case LabelMode.Percentage:
						plusValue = errorBars.__nd4735e3a265e16eee03f5971() * System.Math.Abs(value) / 100d;
						minusValue = plusValue;
						break;
					}
					float plusLength = (float)plusValue / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * bounds.Height;
					float minusLength = (float)minusValue / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * bounds.Height;
					if (valueAxis.__n73475cb40a568e8da8a045ce())
					{
						if (value < 0d)
						{
							errorPoint.Y -= top;
						}
						else
						{
							errorPoint.Y += top;
						}
					}
					else
					{
						if (value < 0d)
						{
							errorPoint.Y += top;
						}
						else
						{
							errorPoint.Y -= top;
						}
					}
					errorBars.yct(errorPoint, plusLength, minusLength);
				}
				// Converts top into the rectangle's upper pixel row: with the flag false, a
				// positive value, baseline 200 and stack distance 60 give y = 140.
				if (valueAxis.__n73475cb40a568e8da8a045ce())
				{
					if (value < 0d)
					{
						top = baseLine - top;
					}
					else
					{
						top = baseLine + top - barHeight;
					}
				}
				else
				{
					if (value < 0d)
					{
						top = baseLine + top - barHeight;
					}
					else
					{
						top = baseLine - top;
					}
				}
				if (point.arsl().agyw())
				{
					barHeight--;
				}
				System.Drawing.RectangleF barRect = new System.Drawing.RectangleF(left, top, barWidth, barHeight + 1f);
				// The label rectangle is copied before clipping, so rows keep the full bar extent.
				System.Drawing.RectangleF labelRect = new System.Drawing.RectangleF(barRect.X, barRect.Y, barRect.Width, barRect.Height);
				if (barRect.Y < bounds.Y)
				{
					barRect.Height -= bounds.Y - barRect.Y;
					barRect.Y = bounds.Y;
				}
				// The bottom check allows one pixel of overhang before trimming.
				if (barRect.Bottom > bounds.Bottom + 1)
				{
					barRect.Height -= barRect.Bottom - bounds.Bottom;
				}
				// Bars lying wholly outside the horizontal bounds get no drawing, row or clip
				// entry.
				if (barRect.Right >= bounds.X && barRect.Left <= bounds.Right)
				{
					if (barRect.X < bounds.X)
					{
						barRect.Width -= bounds.X - barRect.X;
						barRect.X = bounds.X;
					}
					else if (barRect.Right > bounds.Right)
					{
						barRect.Width -= barRect.Right - bounds.Right;
					}
					// A clipped bar is kept only if its visible width plus one is at least a third
					// of (barWidth - 1): with barWidth 31 the limit is 10.
					if (barRect.Width + 1f >= (barWidth - 1f) / 3f)
					{
						if (!isEmpty)
						{
							aplu(context, point, barRect, baseLine, valueAxis, bounds);
						}
						object[] row = new object[5];
						bool isAbove;
						// A zero value sits on the baseline, so its side falls back to the
						// opposite of the value axis flag.
						if (barRect.Y + barRect.Height / 2f < baseLine)
						{
							isAbove = true;
						}
						else if (value != 0d)
						{
							isAbove = false;
						}
						else
						{
							isAbove = !valueAxis.__n73475cb40a568e8da8a045ce();
						}
						row[0] = seriesOrder;
						row[1] = index;
						row[2] = labelRect;
						row[3] = categoryAxis;
						row[4] = isAbove;
						// Points whose flag is set get no label row, yet their clip entries below
						// are still recorded.
						if (!point.__n5feceb66ffc86f38d952786c())
						{
							rows.Add(row);
						}
						if (series.__nc6f3ac57944a531490cd3990())
						{
							// clipRects holds alternating pairs of a RectangleF and its bool
							// isAbove flag.
							clipRects.Add(barRect);
							clipRects.Add(isAbove);
						}
					}
				}
			}
			// Called for every point index, including null points with an empty list; clipped is
			// shared by reference across all iterations.
			ClipBarsToBounds(context, series, ref clipped, clipRects);
		}
		return rows;
	}

}
