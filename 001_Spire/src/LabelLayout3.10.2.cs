/*
 * Lays out one series of a percent-stacked column chart inside a plot rectangle and returns one
 * record per drawn bar. The method first picks primary or secondary axes by the series' group,
 * then derives a zero line, slot width and bar width from the axis ranges. For each category it
 * stacks the series' value on earlier series of the same kind, scales it against the category's
 * absolute total, clips the rectangle to the plot area, and draws borders and error bars. The edge
 * list is shared by reference across every category's DrawClippedEdges call.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct LabelLayout3
{
	/// <summary>
	/// Each returned entry is an object[5] holding colour index, category index, clipped rectangle,
	/// category axis and a label-above flag.
	/// </summary>
	private static ArrayList LayoutCells(RenderContext A_0, ChartSeries2 A_1, Rectangle A_2)
	{
		ChartModel2 chart = A_1.Presentation();
		ArrowType2 axisGroup = A_1.Mode();
		SymbolSet chartType = SymbolSet.PercentStackedColumn;
		NodeList nodes = chart.msc();
		// Both percentages become fractions, so a stored 50 yields 0.5.
		float overlap = A_1.Rotation() / 100f;
		float gapWidth = A_1.Duration() / 100f;

		AxisRange categoryAxis;
		AxisRange valueAxis;
		int seriesCount;
		ArrayList categories;
		if (axisGroup == ArrowType2.Primary)
		{
			categoryAxis = chart.mrw();
			valueAxis = chart.mse();
			seriesCount = nodes.CountByKindAndTemplate(ArrowType2.Primary, chartType);
			categories = ListHelper.usd((IList)chart.msc().GetNodes(), A_1.Presentation().__n9f14025af0065b30e47e23eb());
		}
		else
		{
			categoryAxis = chart.mrx();
			valueAxis = chart.__n4a44dc15364204a80fe80e90();
			seriesCount = nodes.CountByKindAndTemplate(ArrowType2.Secondary, chartType);
			categories = ListHelper.usd((IList)chart.msc().GetLinks(), A_1.Presentation().__n9f14025af0065b30e47e23eb());
		}

		// Pixel position of the zero line, which depends on which edge the value axis starts from.
		// With values 100 and 0 from the two range calls, Height 200 and Bottom 300, the first
		// branch gives 300 - 100/100*200 = 100.
		float baseline;
		if (valueAxis.__n2c624232cdd221771294dfbb())
		{
			baseline = A_2.Bottom - (float)valueAxis.__nb17ef6d19c7a5b1ee83b907c() / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * A_2.Height;
		}
		else
		{
			baseline = A_2.Y + (float)valueAxis.__nb17ef6d19c7a5b1ee83b907c() / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * A_2.Height;
		}

		ArrayList results = new ArrayList();
		int categoryCount = categories.Count;
		CropMode baseUnit = categoryAxis.__n624b60c58c9d8bfb6ff1886c();
		int minCategory = (int)categoryAxis.__nf5ca38f748a1d6eaf726b8a4();
		int maxCategory = (int)categoryAxis.__nb17ef6d19c7a5b1ee83b907c();
		int slotCount;
		// When either flag is set, slots are counted inclusively (difference + 1). Otherwise a
		// zero difference is raised to 1 so the slot width below never divides by zero.
		if (categoryAxis.__n5feceb66ffc86f38d952786c() || chart.__n624b60c58c9d8bfb6ff1886c())
		{
			slotCount = LayoutEngine.GetDateDifference(baseUnit, maxCategory, minCategory, A_1.Presentation().__n9f14025af0065b30e47e23eb()) + 1;
		}
		else
		{
			slotCount = LayoutEngine.GetDateDifference(baseUnit, maxCategory, minCategory, A_1.Presentation().__n9f14025af0065b30e47e23eb());
			if (slotCount == 0)
			{
				slotCount = 1;
			}
		}

		double slotWidth = (double)A_2.Width / (double)slotCount;
		ArrayList edges = new ArrayList();
		for (int index = 0; index < categoryCount; index++)
		{
			DataPoint point = A_1.Values2().hvu(index);
			// Width is loop-invariant. With slotWidth 120, three series, overlap 0.5 and gap 1.5
			// the divisor is 3 - 0.5*2 + 1.5 = 3.5, giving about 34.3 pixels per bar.
			float barWidth = (float)(slotWidth / (seriesCount - overlap * (seriesCount - 1) + gapWidth));
			float overlapWidth = barWidth * overlap;
			float gapSpace = barWidth * gapWidth;
			int categoryValue = int.Parse(categories[index].ToString());
			categoryValue = LayoutEngine.GetPeriodStart(baseUnit, categoryValue, A_1.Presentation().__n9f14025af0065b30e47e23eb());
			int slotIndex = LayoutEngine.GetDateDifference(baseUnit, categoryValue, minCategory, A_1.Presentation().__n9f14025af0065b30e47e23eb());
			float slotOffset = (float)(slotWidth * slotIndex);
			// Without either flag, categories are centred on tick marks, so the bar group shifts
			// back half a slot.
			if (!categoryAxis.__n5feceb66ffc86f38d952786c() && !chart.__n624b60c58c9d8bfb6ff1886c())
			{
				slotOffset -= (float)(slotWidth / 2d);
			}

			float barX;
			// When the category axis is reversed, bars are placed from the right edge leftwards,
			// mirroring the offsets.
			if (!categoryAxis.__n2c624232cdd221771294dfbb())
			{
				barX = A_2.X + slotOffset + gapSpace / 2f + 1f;
			}
			else
			{
				barX = A_2.X + A_2.Width - slotOffset - gapSpace / 2f - barWidth - 1f;
			}

			IList sameTypeSeries = nodes.GetNodesByKindAndTemplates(axisGroup, new SymbolSet[] { chartType });
			int seriesIndex = nodes.IndexOfNodeByKindAndTemplates(A_1, axisGroup, new SymbolSet[] { chartType });
			// A series not found in its own group discards any entries already collected and
			// yields an empty list.
			if (seriesIndex == -1)
			{
				return new ArrayList();
			}

			int colorIndex = A_1.IndexInParent();
			if (!categoryAxis.__n2c624232cdd221771294dfbb())
			{
				// Each earlier series in the group moves the bar by one width minus the overlap.
				barX += seriesIndex * (barWidth - overlapWidth);
			}
			else
			{
				barX -= seriesIndex * (barWidth - overlapWidth);
			}

			ArrayList cellBounds = new ArrayList();
			if (point != null)
			{
				double value = point.__n3fdba35f04dc8c462986c992();
				double offset = value;
				double total = 0d;
				// Positive values stack only on earlier positive values, negatives only on earlier
				// zero or negative ones. Because offset starts from the value itself, it marks the
				// far end of this segment. For values 30, 50, 20 and series index 1, offset is 80.
				if (value >= 0d)
				{
					for (int j = 0; j < seriesIndex; j++)
					{
						DataPoint previous = ((ChartSeries2)sameTypeSeries[j]).Values2().hvu(index);
						if (previous != null)
						{
							double previousValue = previous.__n3fdba35f04dc8c462986c992();
							if (previousValue > 0d)
							{
								offset += previousValue;
							}
						}
					}
				}
				else
				{
					for (int j = 0; j < seriesIndex; j++)
					{
						DataPoint previous = ((ChartSeries2)sameTypeSeries[j]).Values2().hvu(index);
						if (previous != null)
						{
							double previousValue = previous.__n3fdba35f04dc8c462986c992();
							if (previousValue <= 0d)
							{
								offset += previousValue;
							}
						}
					}
				}

				for (int j = 0; j < sameTypeSeries.Count; j++)
				{
					DataPoint other = ((ChartSeries2)sameTypeSeries[j]).Values2().hvu(index);
					if (other != null)
					{
						total += Math.Abs(other.__n3fdba35f04dc8c462986c992());
					}
				}

				// A category whose values are all zero or missing is skipped entirely, including
				// the edge drawing at the end of the loop.
				if (total == 0d)
				{
					continue;
				}

				// Both lengths are percentages of the category total mapped onto the axis range.
				// With total 100, range 100 and Height 200, a value of 50 gives height 100 and an
				// offset of 80 gives a distance of 160.
				float barHeight = (float)Math.Abs(value) * 100f / (float)total / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * A_2.Height;
				float barTop = (float)Math.Abs(offset) * 100f / (float)total / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * A_2.Height;
				bool isEmpty = barHeight == 0f;

				if (!point.__n5feceb66ffc86f38d952786c())
				{
					ValueSeries errorBars = A_1.Path();
					PointF errorOrigin = new PointF(barX + barWidth / 2f, baseline);
					double plus = 0d;
					double minus = 0d;
					float plusLength = 0f;
					float minusLength = 0f;
					if (errorBars != null)
					{
						switch (errorBars.__ne7f6c011776e8db7cd330b54())
						{
						case LabelMode.Custom:
						{
							double errorValue = 0d;
							try
							{
								// A missing list entry counts as zero. A failed conversion is
								// logged rather than thrown.
								errorValue = errorBars.__n4b227777d4dd1fc61c6f884f().Count <= index
									? 0d
									: Convert.ToDouble(errorBars.__n4b227777d4dd1fc61c6f884f()[index]);
							}
							catch (Exception ex)
							{
								GraphicsUtils.LogException(ex);
							}
							plus = errorValue;
							try
							{
								errorValue = errorBars.__nef2d127de37b942baad06145().Count <= index
									? 0d
									: Convert.ToDouble(errorBars.__nef2d127de37b942baad06145()[index]);
							}
							catch (Exception ex)
							{
								GraphicsUtils.LogException(ex);
							}
							minus = errorValue;
							break;
						}
						case LabelMode.FixedValue:
							plus = errorBars.__nd4735e3a265e16eee03f5971();
							minus = plus;
							break;
						case LabelMode.Percentage:
							plus = errorBars.__nd4735e3a265e16eee03f5971() * Math.Abs(value) / 100d;
							minus = plus;
							break;
						}

						// Error amounts are turned into percentages of the same total so they
						// match the bar scale.
						minus = total != 0d ? minus * 100d / total : 0d;
						plus = total != 0d ? plus * 100d / total : 0d;
						plusLength = (float)plus / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * A_2.Height;
						minusLength = (float)minus / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * A_2.Height;
						// The error bar is anchored at the stacked end of this segment, moving
						// away from the zero line in the direction the value axis runs.
						if (valueAxis.__n2c624232cdd221771294dfbb())
						{
							if (value < 0d)
							{
								errorOrigin.Y -= barTop;
							}
							else
							{
								errorOrigin.Y += barTop;
							}
						}
						else
						{
							if (value < 0d)
							{
								errorOrigin.Y += barTop;
							}
							else
							{
								errorOrigin.Y -= barTop;
							}
						}

						errorBars.oht(errorOrigin, plusLength, minusLength);
					}
				}

				// The distance is now converted into an absolute top edge. Negative and positive
				// bars grow in opposite directions from the baseline.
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

				if (point.clu().mpz())
				{
					barHeight--;
				}

				// The extra pixel of height is added here, so the decrement above keeps a net
				// height equal to the computed one.
				RectangleF rect = new RectangleF(barX, barTop, barWidth, barHeight + 1f);
				if (rect.Y < A_2.Y)
				{
					rect.Height -= A_2.Y - rect.Y;
					rect.Y = A_2.Y;
				}
				// One pixel of overshoot at the bottom is tolerated before clamping.
				if (rect.Bottom > A_2.Bottom + 1)
				{
					rect.Height -= rect.Bottom - A_2.Bottom;
				}

				// Horizontal clipping applies only when the bar overlaps the plot at all, and
				// trims only one side.
				if (rect.Right >= A_2.X && rect.Left <= A_2.Right)
				{
					if (rect.X < A_2.X)
					{
						rect.Width -= A_2.X - rect.X;
						rect.X = A_2.X;
					}
					else if (rect.Right > A_2.Right)
					{
						rect.Width -= rect.Right - A_2.Right;
					}

					// Bars clipped to under about a third of their width are dropped. For barWidth
					// 34 the clipped width must be at least 10.
					if (rect.Width + 1f >= (barWidth - 1f) / 3f)
					{
						if (!isEmpty && !point.__n5feceb66ffc86f38d952786c())
						{
							DrawCellBorder(A_0, point, rect, chart.__nef2d127de37b942baad06145(A_1.Marked()).utb(colorIndex), baseline, valueAxis);
						}

						object[] entry = new object[5];
						bool labelAbove;
						// A bar whose centre lies above the baseline labels above. A zero value
						// falls back on the value-axis direction.
						if (rect.Y + rect.Height / 2f < baseline)
						{
							labelAbove = true;
						}
						else if (value != 0d)
						{
							labelAbove = false;
						}
						else
						{
							labelAbove = !valueAxis.__n2c624232cdd221771294dfbb();
						}

						entry[0] = colorIndex;
						entry[1] = index;
						entry[2] = rect;
						entry[3] = categoryAxis;
						entry[4] = labelAbove;
						if (!point.__n5feceb66ffc86f38d952786c())
						{
							results.Add(entry);
						}

						// Rectangles and label flags are appended in pairs for the edge pass.
						if (A_1.AutoPlay())
						{
							cellBounds.Add(rect);
							cellBounds.Add(labelAbove);
						}
					}
				}
			}

			DrawClippedEdges(A_0, A_1, ref edges, cellBounds);
		}

		return results;
	}
}
