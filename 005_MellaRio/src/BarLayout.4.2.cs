/*
 * Lays out the bars of a bar series whose categories run down the plot's height and whose values
 * run across its width. Each category gets a slot, each series gets a band inside that slot, and
 * each value gets a stretch out from the origin, stacked past the same-sign values of earlier
 * series. Along the way each rectangle is clipped to the plot area, drawn with DrawCell and given
 * its error bars. Each category's label rectangles go to MergeLabelRects, which shares labelRects
 * across the loop. The returned ArrayList holds object[4] entries: series number, category index,
 * rectangle and an alignment flag.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct BarLayout
{
	/// <summary>
	/// origin is the x coordinate that every bar and error-bar anchor is measured from.
	/// </summary>
	private static ArrayList LayoutRows(RenderContext2 context, ChartModel4 chart, ChartModel3 series, Rectangle plotArea, float origin)
	{
		LegendPosition position = series.mwh();
		TokenKind barKind = TokenKind.Bar;
		SeriesCollection collection = chart.ahcs();
		ChartSeries2 categoryAxis;
		ChartSeries2 valueAxis;
		int barCount;
		ArrayList categories;
		// The series' axis group picks the category axis, the value axis, the count of bar series
		// in that group and the flattened category list; any position other than Primary takes the
		// second set.
		if (position == LegendPosition.Primary)
		{
			categoryAxis = chart.__n4a44dc15364204a80fe80e90();
			valueAxis = chart.ahcu();
			barCount = collection.aryn(LegendPosition.Primary, barKind);
			categories = AxisTickCalculator.FlattenNestedLists((IList)chart.ahcs().aryk(), chart.__n7a61b53701befdae0eeeffae());
		}
		else
		{
			categoryAxis = chart.ahco();
			valueAxis = chart.ahcv();
			barCount = collection.aryn(LegendPosition.Secondary, barKind);
			categories = AxisTickCalculator.FlattenNestedLists((IList)chart.ahcs().arym(), chart.__n7a61b53701befdae0eeeffae());
		}
		// Overlap and gap width are stored as percentages and become fractions of one bar height
		// here.
		float overlap = series.__n4ec9599fc203d176a301536c() / 100f;
		float gapWidth = series.__n4523540f1504cd17100c4835() / 100f;
		ArrayList result = new ArrayList();
		int categoryCount = categories.Count;
		AxisScale2 scale = categoryAxis.__nd4735e3a265e16eee03f5971();
		int minimum = (int)categoryAxis.__nf5ca38f748a1d6eaf726b8a4();
		int maximum = (int)categoryAxis.__nb17ef6d19c7a5b1ee83b907c();
		int slotCount;
		// With either flag set, each category fills a whole slot, so the range counts both ends;
		// otherwise the count is the raw difference, kept at least 1 so the division below never
		// divides by zero.
		if (categoryAxis.__n5feceb66ffc86f38d952786c() || chart.__ne29c9c180c6279b0b02abd6a())
		{
			slotCount = ChartRenderer4.GetDateDifference(scale, maximum, minimum, chart.__n7a61b53701befdae0eeeffae()) + 1;
		}
		else
		{
			slotCount = ChartRenderer4.GetDateDifference(scale, maximum, minimum, chart.__n7a61b53701befdae0eeeffae());
			if (slotCount == 0)
			{
				slotCount = 1;
			}
		}
		double slotHeight = (double)plotArea.Height / (double)slotCount;
		ArrayList labelRects = new ArrayList();
		for (int categoryIndex = 0; categoryIndex < categoryCount; categoryIndex++)
		{
			DataPoint3 point = series.mvy().oxl(categoryIndex);
			// A slot holds barCount bars, minus the overlaps between neighbours, plus one gap;
			// e.g. slotHeight 100, two bars, overlap 0 and gap 1.5 give 100 / 3.5 ≈ 28.57 per bar
			// and a 42.86 gap, which sum back to 100.
			float barHeight = (float)(slotHeight / (barCount - overlap * (barCount - 1) + gapWidth));
			float overlapHeight = barHeight * overlap;
			float gapHeight = barHeight * gapWidth;
			// Category values must parse as integers or int.Parse throws; they are truncated to
			// the scale's unit before their slot is found.
			int dateValue = int.Parse(categories[categoryIndex].ToString());
			dateValue = ChartRenderer4.TruncateDatePart(scale, dateValue, chart.__n7a61b53701befdae0eeeffae());
			int slot = ChartRenderer4.GetDateDifference(scale, dateValue, minimum, chart.__n7a61b53701befdae0eeeffae());
			float offset = (float)(slotHeight * slot);
			// Without either flag the category sits on a slot boundary, so the bar moves back half
			// a slot to centre on it.
			if (!categoryAxis.__n5feceb66ffc86f38d952786c() && !chart.__ne29c9c180c6279b0b02abd6a())
			{
				offset -= (float)(slotHeight / 2d);
			}
			float top;
			// This category-axis flag decides whether slots count down from the top edge or up
			// from the bottom edge.
			if (categoryAxis.__n44cb730c420480a0477b505a())
			{
				top = (float)(plotArea.Y + offset + gapHeight / 2f);
			}
			else
			{
				top = plotArea.Y + plotArea.Height - barHeight - offset - gapHeight / 2f;
			}
			IList barSeries = collection.aryl(position, new TokenKind[] { barKind });
			int seriesIndex = collection.aryl(series, position, new TokenKind[] { barKind });
			// A series not found among the group's bar series ends the layout, returning the rows
			// collected so far.
			if (seriesIndex == -1)
			{
				return result;
			}
			int seriesNumber = series.mwj();
			// Each series takes its own band, shifted by one bar height less the overlap for each
			// earlier series.
			if (categoryAxis.__n44cb730c420480a0477b505a())
			{
				top += seriesIndex * (barHeight - overlapHeight);
			}
			else
			{
				top -= seriesIndex * (barHeight - overlapHeight);
			}
			ArrayList cellRects = new ArrayList();
			if (point != null)
			{
				double value = point.__n8527a891e224136950ff32ca();
				double stackEnd = value;
				// Positive values stack on the sum of earlier series' positive values at this
				// category, and negative ones on earlier non-positive values, so stackEnd marks
				// this bar's far end.
				if (value >= 0d)
				{
					for (int index = 0; index < seriesIndex; index++)
					{
						DataPoint3 previous = ((ChartModel3)barSeries[index]).mvy().oxl(categoryIndex);
						if (previous != null)
						{
							double previousValue = previous.__n8527a891e224136950ff32ca();
							if (previousValue > 0d)
							{
								stackEnd += previousValue;
							}
						}
					}
				}
				else
				{
					for (int index = 0; index < seriesIndex; index++)
					{
						DataPoint3 previous = ((ChartModel3)barSeries[index]).mvy().oxl(categoryIndex);
						if (previous != null)
						{
							double previousValue = previous.__n8527a891e224136950ff32ca();
							if (previousValue <= 0d)
							{
								stackEnd += previousValue;
							}
						}
					}
				}
				// Both lengths are scaled by the value-axis span, and barStart is the distance
				// from origin to the far end; e.g. value 20 after 30, span 100, width 500 gives
				// barWidth 100 and barStart 250.
				float barWidth = (float)Math.Abs(value) / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * plotArea.Width;
				float barStart = (float)Math.Abs(stackEnd) / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * plotArea.Width;
				bool isEmpty = false;
				if (barWidth == 0f)
				{
					isEmpty = true;
				}
				BarSeries errorBars = series.mvs();
				PointF anchor = new PointF(origin, top + barHeight / 2f);
				double plusValue = 0d;
				double minusValue = 0d;
				float plusLength = 0f;
				float minusLength = 0f;
				// Error lengths come from per-category lists (missing entries give 0), a fixed
				// value or a percentage of the value, and they are anchored at mid-height on the
				// bar's far end.
				if (errorBars != null)
				{
					switch (errorBars.__ne7f6c011776e8db7cd330b54())
					{
					case LabelMode.Custom:
						if (errorBars.__n4b227777d4dd1fc61c6f884f().Count > categoryIndex)
						{
							plusValue = errorBars.ayli(errorBars.__n4b227777d4dd1fc61c6f884f()[categoryIndex]);
						}
						else
						{
							plusValue = 0d;
						}
						if (errorBars.__nef2d127de37b942baad06145().Count > categoryIndex)
						{
							minusValue = errorBars.ayli(errorBars.__nef2d127de37b942baad06145()[categoryIndex]);
						}
						else
						{
							minusValue = 0d;
						}
						break;
					case LabelMode.FixedValue:
						plusValue = errorBars.__nd4735e3a265e16eee03f5971();
						minusValue = plusValue;
						break;
					case LabelMode.Percentage:
						plusValue = errorBars.__nd4735e3a265e16eee03f5971() * Math.Abs(value) / 100d;
						minusValue = plusValue;
						break;
					}
					plusLength = (float)plusValue / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * plotArea.Width;
					minusLength = (float)minusValue / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * plotArea.Width;
					if (valueAxis.__n44cb730c420480a0477b505a())
					{
						if (value < 0d)
						{
							anchor.X += barStart;
						}
						else
						{
							anchor.X -= barStart;
						}
					}
					else
					{
						if (value < 0d)
						{
							anchor.X -= barStart;
						}
						else
						{
							anchor.X += barStart;
						}
					}
					errorBars.ayli(anchor, plusLength, minusLength);
				}
				// Turns barStart into the bar's left edge; in the example above with the flag
				// clear, origin + 250 - 100 places the bar from origin+150 to origin+250.
				if (valueAxis.__n44cb730c420480a0477b505a())
				{
					if (value >= 0d)
					{
						barStart = origin - barStart;
					}
					else
					{
						barStart = origin + barStart - barWidth;
					}
				}
				else
				{
					if (value >= 0d)
					{
						barStart = origin + barStart - barWidth;
					}
					else
					{
						barStart = origin - barStart;
					}
				}
				RectangleF rect = new RectangleF(barStart, top, barWidth, barHeight);
				// Vertical overflow is trimmed with one pixel of slack at the bottom; bars wholly
				// left or right of the plot area are dropped, and at most one horizontal side is
				// trimmed.
				if (rect.Y < plotArea.Y)
				{
					rect.Height -= plotArea.Y - rect.Y;
					rect.Y = (float)plotArea.Y;
				}
				if (rect.Bottom > plotArea.Bottom + 1)
				{
					rect.Height -= rect.Bottom - plotArea.Bottom;
				}
				if (rect.Right >= plotArea.X && rect.Left <= plotArea.Right)
				{
					if (rect.X < plotArea.X)
					{
						rect.Width -= plotArea.X - rect.X;
						rect.X = (float)plotArea.X;
					}
					else if (rect.Right > plotArea.Right)
					{
						rect.Width -= rect.Right - plotArea.Right;
					}
					// Bars trimmed to under about a third of their height are skipped; zero-width
					// bars are not drawn but still get a row.
					if (rect.Height + 1f >= (barHeight - 1f) / 3f)
					{
						if (!isEmpty)
						{
							DrawCell(context, point, rect, chart.__n7902699be42c8a8e46fbbb45(series.__n0b918943df0962bc7a1824c0()).uoj(seriesNumber), origin, valueAxis);
						}
						object[] entry = new object[4];
						bool alignRight;
						// Labels of bars centred left of origin align left; zero-value bars align
						// right unless the value-axis flag is set.
						if (rect.X + rect.Width / 2f < origin)
						{
							alignRight = false;
						}
						else if (value != 0d)
						{
							alignRight = true;
						}
						else if (!valueAxis.__n44cb730c420480a0477b505a())
						{
							alignRight = true;
						}
						else
						{
							alignRight = false;
						}
						entry[0] = seriesNumber;
						entry[1] = categoryIndex;
						entry[2] = rect;
						entry[3] = alignRight;
						// Points with this flag set are drawn but left out of the returned rows.
						if (!point.__n5feceb66ffc86f38d952786c())
						{
							result.Add(entry);
						}
						// cellRects holds rectangle and alignment pairs; MergeLabelRects runs for
						// every category, even when the list is empty.
						if (series.__nc6f3ac57944a531490cd3990())
						{
							cellRects.Add(rect);
							cellRects.Add(alignRight);
						}
					}
				}
			}
			MergeLabelRects(context, series, ref labelRects, cellRects);
		}
		return result;
	}
}
