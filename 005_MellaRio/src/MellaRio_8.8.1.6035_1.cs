/*
 * Lays out one series' bars inside bounds, one rectangle per data point, and returns them as rows
 * for later labelling. The value scale, slot count, bar width and overlap settings come from the
 * chart and the axes for the series' axis kind. Each point's rectangle is clipped to bounds and
 * drawn. A row of series number, point index, rectangle, category axis and label side is then
 * appended. A category axis in Stretch mode hands the whole job to BuildLabelRows.
 */
#pragma warning disable
using System;
using System.Collections;
using System.Drawing;

internal partial struct BarChartLayout
{
	internal static ArrayList BuildTreemapRows(RenderContext context, DataSeries2 series, Rectangle bounds, float baseline, double value, int categoryCount)
	{
		ArrayList rows = new ArrayList();
		ChartModel chart = series.moy();
		DataSeries allSeries = chart.agdh();
		AxisKind axisKind = series.mpr();
		AxisScale categoryAxis;
		AxisScale valueAxis;
		int groupCount;
		if (axisKind != AxisKind.Primary)
		{
			categoryAxis = chart.agdd();
			valueAxis = chart.agdk();
			groupCount = allSeries.aqsr(AxisKind.Secondary);
		}
		else
		{
			categoryAxis = chart.agdc();
			valueAxis = chart.agdj();
			groupCount = allSeries.aqsr(AxisKind.Primary);
		}

		if (categoryAxis.__n4e07408562bedb8b60ce05c1() == AlignMode.Stretch)
		{
			return BuildLabelRows(context, series, bounds, baseline, value);
		}

		// Max, min and the baseline value all go through MathUtil2.axcg together when the flag is
		// set, so the height ratio below is taken in a single scale.
		double maxValue = valueAxis.__n3fdba35f04dc8c462986c992()
			? MathUtil2.axcg(valueAxis.__nb17ef6d19c7a5b1ee83b907c())
			: valueAxis.__nb17ef6d19c7a5b1ee83b907c();
		double minValue = valueAxis.__n3fdba35f04dc8c462986c992()
			? MathUtil2.axcg(valueAxis.__nf5ca38f748a1d6eaf726b8a4())
			: valueAxis.__nf5ca38f748a1d6eaf726b8a4();
		value = valueAxis.__n3fdba35f04dc8c462986c992() ? MathUtil2.axcg(value) : value;

		// These defaults apply only when no format series exists for this axis kind. The stored
		// percentages are divided by 100.
		float overlap = 0f;
		float gapWidth = 1.5f;
		DataSeries2 format = chart.agdh().aqst(axisKind);
		if (format != null)
		{
			overlap = format.__n4ec9599fc203d176a301536c() / 100f;
			gapWidth = format.__n4523540f1504cd17100c4835() / 100f;
		}

		int slotCount = 0;
		int categories = categoryCount;
		if (categoryAxis.orp)
		{
			categories = (int)categoryAxis.__nb17ef6d19c7a5b1ee83b907c();
		}
		if (categoryAxis.__n5feceb66ffc86f38d952786c() || chart.__ne29c9c180c6279b0b02abd6a())
		{
			slotCount = categories;
		}
		else
		{
			slotCount = categories - 1;
			if (slotCount == 0)
			{
				slotCount = 1;
			}
		}

		double slotWidth = (double)bounds.Width / (double)slotCount;
		int seriesIndex = allSeries.aqsr(series, axisKind, new ArgumentKind[] { ArgumentKind.Bar });
		// A series that is not found among the Bar series on this axis gets no rows.
		if (seriesIndex == -1)
		{
			return rows;
		}

		int seriesNumber = series.mpu();
		ItemCollection points = series.mpg();
		for (int index = 0; index < points.Count; index++)
		{
			DataPoint3 point = points.opl(index);
			// Example: slotWidth 100, groupCount 2, overlap 0, gapWidth 1.5 gives barWidth 100/3.5
			// = 28.57 and a gap of 42.86. Series index 1 then starts at 100*index + 21.43 + 28.57.
			float barWidth = (float)slotWidth / (groupCount - overlap * (groupCount - 1) + gapWidth);
			float overlapWidth = barWidth * overlap;
			float gapSize = barWidth * gapWidth;
			float shift = seriesIndex * (barWidth - overlapWidth);
			float left = (float)slotWidth * index + gapSize / 2f + shift;
			if (!categoryAxis.__n5feceb66ffc86f38d952786c() && !chart.__ne29c9c180c6279b0b02abd6a())
			{
				left -= (float)(slotWidth / 2d);
			}
			if (categoryAxis.__n2c624232cdd221771294dfbb())
			{
				left = bounds.X + bounds.Width - left - barWidth;
			}
			else
			{
				left = bounds.X + left;
			}

			// Position depends only on index, so skipping a point here leaves the other bars where
			// they are.
			if (point == null || point.__n5feceb66ffc86f38d952786c())
			{
				continue;
			}

			double pointValue = point.__n8527a891e224136950ff32ca();
			// Example: value 0, pointValue 50, range 100, bounds.Height 200 gives -200*50/100 =
			// -100. The sign tells which side of the baseline the bar falls on.
			float height = (float)(value - pointValue) / (float)(maxValue - minValue) * bounds.Height;
			bool isZero = height == 0f;

			AxisScale2 errorBars = series.mpa();
			if (errorBars != null && errorBars.__n4e07408562bedb8b60ce05c1() != ItemState.Hidden)
			{
				PointF anchor = new PointF(left + barWidth / 2f, baseline);
				double plusValue = 0d;
				double minusValue = 0d;
				float plusLength = 0f;
				float minusLength = 0f;
				switch (errorBars.__ne7f6c011776e8db7cd330b54())
				{
					case LabelMode.FollowBar:
						plusValue = errorBars.__n4b227777d4dd1fc61c6f884f().Count > index
							? errorBars.axdx(errorBars.__n4b227777d4dd1fc61c6f884f()[index])
							: 0d;
						minusValue = errorBars.__nef2d127de37b942baad06145().Count > index
							? errorBars.axdx(errorBars.__nef2d127de37b942baad06145()[index])
							: 0d;
						break;
					case LabelMode.Horizontal:
						plusValue = errorBars.__nd4735e3a265e16eee03f5971();
						minusValue = plusValue;
						break;
					case LabelMode.Percentage:
						plusValue = errorBars.__nd4735e3a265e16eee03f5971() * Math.Abs(pointValue) / 100d;
						minusValue = plusValue;
						break;
				}
				plusLength = (float)plusValue / (float)(maxValue - minValue) * bounds.Height;
				minusLength = (float)minusValue / (float)(maxValue - minValue) * bounds.Height;
				if (valueAxis.__n2c624232cdd221771294dfbb())
				{
					// The anchor moves by the signed height before it is flipped below, which puts
					// it at the bar's far end.
					anchor.Y -= height;
				}
				else
				{
					anchor.Y += height;
				}
				errorBars.axdx(anchor, plusLength, minusLength);
			}

			float top = baseline;
			if (valueAxis.__n2c624232cdd221771294dfbb())
			{
				if (height < 0f)
				{
					height = -height;
				}
				else
				{
					top -= height;
				}
			}
			else if (height < 0f)
			{
				height = -height;
				top -= height;
			}

			// One pixel is added so the bar reaches the baseline. The bottom check allows that
			// same one-pixel slack.
			RectangleF rect = new RectangleF(left, top, barWidth, height + 1f);
			if (rect.Y < bounds.Y)
			{
				rect.Height -= bounds.Y - rect.Y;
				rect.Y = bounds.Y;
			}
			if (rect.Bottom > bounds.Bottom + 1)
			{
				rect.Height -= rect.Bottom - bounds.Bottom;
			}
			if (rect.Right < bounds.X || rect.Left > bounds.Right)
			{
				continue;
			}
			if (rect.X < bounds.X)
			{
				rect.Width -= bounds.X - rect.X;
				rect.X = bounds.X;
			}
			else if (rect.Right > bounds.Right)
			{
				rect.Width -= rect.Right - bounds.Right;
			}
			// Bars clipped to less than about a third of their width are dropped entirely.
			if (rect.Width + 1f < (barWidth - 1f) / 3f)
			{
				continue;
			}

			// Zero-height bars are not drawn but still get a row.
			if (!isZero)
			{
				DrawAxisSegment(context, point, rect, chart.__ne7f6c011776e8db7cd330b54(series.__n0b918943df0962bc7a1824c0()).ufb(seriesNumber), baseline, valueAxis);
			}

			object[] row = new object[5];
			bool labelAbove;
			// A bar whose top lies above the baseline labels above. A zero value falls back to the
			// axis flag.
			if (rect.Y < baseline)
			{
				labelAbove = true;
			}
			else if (pointValue != 0d)
			{
				labelAbove = false;
			}
			else
			{
				labelAbove = !valueAxis.__n2c624232cdd221771294dfbb();
			}
			row[0] = seriesNumber;
			row[1] = index;
			row[2] = rect;
			row[3] = categoryAxis;
			row[4] = labelAbove;
			rows.Add(row);
		}
		return rows;
	}
}
