/*
 * Computes the screen rectangles of one series' horizontal bars inside a plotting rectangle, one
 * per category. The value of scaleMode picks the category axis, value axis and category list. It
 * also picks how many bar series share each category slot. Each bar is shifted vertically by its
 * position among those series, and its far end is placed at the running same-sign total of the
 * earlier series, measured from baseX. Visible, non-zero bars come back as object[4] entries.
 * Per-category cells are also passed, with one connectors list shared across the whole loop, to
 * TraceConnector.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct ChartLayout3
{
	private static ArrayList ComputeBarPositions(RenderContext context, Worksheet3 sheet, DataSeries series, Rectangle bounds, float baseX)
	{
		ScaleMode scaleMode = series.agwk();
		TokenKind barKind = TokenKind.Bar;
		SeriesList seriesList = sheet.aldq();
		_ = seriesList.Count;
		AxisScale categoryAxis;
		AxisScale valueAxis;
		int groupCount;
		ArrayList categories;
		if (scaleMode == ScaleMode.Primary)
		{
			categoryAxis = sheet.__n3fdba35f04dc8c462986c992();
			valueAxis = sheet.alds();
			groupCount = seriesList.ovf(ScaleMode.Primary, barKind);
			categories = AxisLayout.CollectChildLists(sheet.aldq().ovc(), sheet.__n7a61b53701befdae0eeeffae());
		}
		else
		{
			categoryAxis = sheet.aldm();
			valueAxis = sheet.aldt();
			groupCount = seriesList.ovf(ScaleMode.Secondary, barKind);
			categories = AxisLayout.CollectChildLists(sheet.aldq().ove(), sheet.__n7a61b53701befdae0eeeffae());
		}
		valueAxis.__nf5ca38f748a1d6eaf726b8a4();
		valueAxis.__nb17ef6d19c7a5b1ee83b907c();
		// Overlap and gap widths arrive as percentages, so 50 becomes 0.5.
		float overlap = series.__n4ec9599fc203d176a301536c() / 100f;
		float gapWidth = series.__n4523540f1504cd17100c4835() / 100f;
		ArrayList result = new ArrayList();
		int categoryCount = categories.Count;
		ScaleInfo scaleInfo = categoryAxis.__nd4735e3a265e16eee03f5971();
		int axisMin = (int)categoryAxis.__nf5ca38f748a1d6eaf726b8a4();
		int axisMax = (int)categoryAxis.__nb17ef6d19c7a5b1ee83b907c();
		int slotCount = 0;
		// With either flag set, slots are counted inclusively (umu result plus one). Otherwise the
		// count is kept at least 1 so slotHeight never divides by zero, and bars are later pulled
		// back half a slot.
		if (categoryAxis.__n5feceb66ffc86f38d952786c() || sheet.__ne29c9c180c6279b0b02abd6a())
		{
			slotCount = ChartRenderer.umu(scaleInfo, axisMax, axisMin, sheet.__n7a61b53701befdae0eeeffae()) + 1;
		}
		else
		{
			slotCount = ChartRenderer.umu(scaleInfo, axisMax, axisMin, sheet.__n7a61b53701befdae0eeeffae());
			if (slotCount == 0)
			{
				slotCount = 1;
			}
		}
		double slotHeight = (double)bounds.Height / (double)slotCount;
		ArrayList connectors = new ArrayList();
		for (int index = 0; index < categoryCount; index++)
		{
			DataPoint point = series.agwb().hik(index);
			// The slot holds groupCount bars, shortened by the overlaps, plus one gap. With
			// slotHeight 60, groupCount 2, overlap 0 and gap 1, barHeight is 60/3 = 20. With
			// overlap 0.5 it is 60/2.5 = 24.
			float barHeight = (float)(slotHeight / (groupCount - overlap * (groupCount - 1) + gapWidth));
			float overlapHeight = barHeight * overlap;
			float gapHeight = barHeight * gapWidth;
			// Category entries are parsed from their text, so a non-integer entry makes int.Parse
			// throw FormatException.
			int category = int.Parse(categories[index].ToString());
			category = ChartRenderer.ums(scaleInfo, category, sheet.__n7a61b53701befdae0eeeffae());
			int slot = ChartRenderer.umu(scaleInfo, category, axisMin, sheet.__n7a61b53701befdae0eeeffae());
			float slotOffset = (float)(slotHeight * slot);
			if (!categoryAxis.__n5feceb66ffc86f38d952786c() && !sheet.__ne29c9c180c6279b0b02abd6a())
			{
				slotOffset -= (float)(slotHeight / 2d);
			}
			float top = 0f;
			// The category-axis flag decides whether slots run down from the top edge or up from
			// the bottom edge. In the upward case, barHeight is subtracted so that top stays the
			// rectangle's upper edge.
			if (categoryAxis.__n73475cb40a568e8da8a045ce())
			{
				top = (float)(bounds.Y + slotOffset + gapHeight / 2f);
			}
			else
			{
				top = bounds.Y + bounds.Height - barHeight - slotOffset - gapHeight / 2f;
			}
			IList stackedSeries = seriesList.ovd(scaleMode, new TokenKind[] { barKind });
			int seriesIndex = seriesList.ovd(series, scaleMode, new TokenKind[] { barKind });
			// This returns a new empty list, dropping any entries already gathered for earlier
			// categories.
			if (seriesIndex == -1)
			{
				return new ArrayList();
			}
			int seriesNumber = series.agwm();
			if (categoryAxis.__n73475cb40a568e8da8a045ce())
			{
				// Each earlier bar series moves this bar by one bar less its overlap. With
				// barHeight 20 and overlap 0.5, seriesIndex 2 moves it 20.
				top += seriesIndex * (barHeight - overlapHeight);
			}
			else
			{
				top -= seriesIndex * (barHeight - overlapHeight);
			}
			ArrayList cells = new ArrayList();
			if (point != null)
			{
				double value = point.__n8527a891e224136950ff32ca();
				double stackEnd = value;
				// A zero or positive value stacks on earlier positive values, and a negative value
				// stacks on earlier zero or negative ones. With earlier values 3 and -2, a value
				// of 4 gives stackEnd 7 and a value of -1 gives -3.
				if (value >= 0d)
				{
					for (int k = 0; k < seriesIndex; k++)
					{
						DataPoint other = ((DataSeries)stackedSeries[k]).agwb().hik(index);
						if (other != null)
						{
							double otherValue = other.__n8527a891e224136950ff32ca();
							if (otherValue > 0d)
							{
								stackEnd += otherValue;
							}
						}
					}
				}
				else
				{
					for (int k = 0; k < seriesIndex; k++)
					{
						DataPoint other = ((DataSeries)stackedSeries[k]).agwb().hik(index);
						if (other != null)
						{
							double otherValue = other.__n8527a891e224136950ff32ca();
							if (otherValue <= 0d)
							{
								stackEnd += otherValue;
							}
						}
					}
				}
				// Both lengths are scaled by the value-axis span. With a span of 10 and
				// bounds.Width 200, value 4 and stackEnd 7 give width 80 and left 140.
				float width = (float)Math.Abs(value) / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * bounds.Width;
				float left = (float)Math.Abs(stackEnd) / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * bounds.Width;
				bool isEmpty = false;
				if (width == 0f)
				{
					isEmpty = true;
				}
				AxisModel errorBars = series.agvv();
				PointF errorOrigin = new PointF(baseX, top + barHeight / 2f);
				double plusValue = 0d;
				double minusValue = 0d;
				float plusLength = 0f;
				float minusLength = 0f;
				if (errorBars != null)
				{
					switch (errorBars.__ne7f6c011776e8db7cd330b54())
					{
						// Custom amounts are read per category and default to 0 when a list is
						// shorter than index. Alignments not listed here leave both amounts at 0.
						case LabelAlignment.Custom:
							if (errorBars.__n4b227777d4dd1fc61c6f884f().Count > index)
							{
								plusValue = errorBars.ybj(errorBars.__n4b227777d4dd1fc61c6f884f()[index]);
							}
							else
							{
								plusValue = 0d;
							}
							if (errorBars.__nef2d127de37b942baad06145().Count > index)
							{
								minusValue = errorBars.ybj(errorBars.__nef2d127de37b942baad06145()[index]);
							}
							else
							{
								minusValue = 0d;
							}
							break;
						case LabelAlignment.FixedValue:
							plusValue = errorBars.__nd4735e3a265e16eee03f5971();
							minusValue = plusValue;
							break;
						case LabelAlignment.Percentage:
							plusValue = errorBars.__nd4735e3a265e16eee03f5971() * Math.Abs(value) / 100d;
							minusValue = plusValue;
							break;
					}
					plusLength = (float)plusValue / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * bounds.Width;
					minusLength = (float)minusValue / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * bounds.Width;
					// The error-bar origin moves from baseX to the stacked far end of the bar,
					// with the direction reversed by the value-axis flag.
					if (valueAxis.__n73475cb40a568e8da8a045ce())
					{
						if (value < 0d)
						{
							errorOrigin.X += left;
						}
						else
						{
							errorOrigin.X -= left;
						}
					}
					else if (value < 0d)
					{
						errorOrigin.X -= left;
					}
					else
					{
						errorOrigin.X += left;
					}
					errorBars.ybj(errorOrigin, plusLength, minusLength);
				}
				// Here left changes from a distance into an x coordinate. With no flag, baseX 50,
				// left 140 and width 80, the bar spans x 110 to 190.
				if (valueAxis.__n73475cb40a568e8da8a045ce())
				{
					if (value >= 0d)
					{
						left = baseX - left;
					}
					else
					{
						left = baseX + left - width;
					}
				}
				else if (value >= 0d)
				{
					left = baseX + left - width;
				}
				else
				{
					left = baseX - left;
				}
				RectangleF barBounds = new RectangleF(left, top, width, barHeight);
				// The bar is clipped to the top edge, and to the bottom edge with a one-pixel
				// tolerance.
				if (barBounds.Y < bounds.Y)
				{
					barBounds.Height -= bounds.Y - barBounds.Y;
					barBounds.Y = (float)bounds.Y;
				}
				if (barBounds.Bottom > bounds.Bottom + 1)
				{
					barBounds.Height -= barBounds.Bottom - bounds.Bottom;
				}
				// Bars wholly outside the horizontal range are skipped. Only one side is clipped,
				// the left side taking precedence.
				if (barBounds.Right >= bounds.X && barBounds.Left <= bounds.Right)
				{
					if (barBounds.X < bounds.X)
					{
						barBounds.Width -= bounds.X - barBounds.X;
						barBounds.X = (float)bounds.X;
					}
					else if (barBounds.Right > bounds.Right)
					{
						barBounds.Width -= barBounds.Right - bounds.Right;
					}
					// Bars clipped below about a third of their height are dropped. For barHeight
					// 20, the clipped height must reach about 5.33.
					if (barBounds.Height + 1f >= (barHeight - 1f) / 3f)
					{
						if (!isEmpty)
						{
							FitCellContent(context, point, barBounds, baseX, valueAxis);
						}
						object[] entry = new object[4];
						bool facesRight;
						// A bar whose centre lies left of baseX faces left. A zero-value bar
						// follows the value-axis flag.
						if (barBounds.X + barBounds.Width / 2f < baseX)
						{
							facesRight = false;
						}
						else if (value != 0d)
						{
							facesRight = true;
						}
						else if (valueAxis.__n73475cb40a568e8da8a045ce())
						{
							facesRight = false;
						}
						else
						{
							facesRight = true;
						}
						entry[0] = seriesNumber;
						entry[1] = index;
						entry[2] = barBounds;
						entry[3] = facesRight;
						// Zero-width bars get no entry in the result but can still contribute
						// cells.
						if (!isEmpty)
						{
							result.Add(entry);
						}
						if (series.__nc6f3ac57944a531490cd3990())
						{
							cells.Add(barBounds);
							cells.Add(facesRight);
						}
					}
				}
			}
			// This runs for every category, even when the point is null or the bar was skipped,
			// and then cells is empty.
			TraceConnector(context, series, ref connectors, cells);
		}
		return result;
	}
}
