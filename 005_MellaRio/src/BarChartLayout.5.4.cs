/*
 * Lays out bars and columns for a chart and hands each one to drawing and label code. BuildRows
 * builds horizontal bars for one series. Each category gets a vertical slot, and series within a
 * slot are offset by their index. Bar widths are each value's share of the category's absolute
 * total, measured against the value axis range. It returns per-bar label entries and feeds segment
 * data to AppendSegment. LayoutColumns places vertical columns for every series by category, or
 * passes date category axes to PlaceItems, and both send collected label anchors to DrawLabels.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct BarChartLayout
{
	/// <summary>
	/// Returns object[4] entries of {seriesId, category index, clipped RectangleF, rightSide}. A_3
	/// is the plot area and A_4 is the baseline x from which bars extend.
	/// </summary>
	private static ArrayList BuildRows(RenderContext3 A_0, ChartData2 A_1, ChartSeries2 A_2, Rectangle A_3, float A_4)
	{
		Orientation3 orientation = A_2.mcf();
		TokenKind3 barKind = TokenKind3.Bar;
		SeriesCollection seriesList = A_1.afnh();

		AxisScale categoryAxis;
		AxisScale valueAxis;
		int barCount;
		ArrayList categories;
		// The series orientation picks which axis pair, bar count and category list are used.
		if (orientation != Orientation3.Primary)
		{
			categoryAxis = A_1.afnd();
			valueAxis = A_1.afnk();
			barCount = seriesList.aqbs(Orientation3.Secondary, barKind);
			categories = LayoutCalculator.CollectDescendants((IList)A_1.afnh().aqbr(), A_1.__n7a61b53701befdae0eeeffae());
		}
		else
		{
			categoryAxis = A_1.__n4a44dc15364204a80fe80e90();
			valueAxis = A_1.afnj();
			barCount = seriesList.aqbs(Orientation3.Primary, barKind);
			categories = LayoutCalculator.CollectDescendants((IList)A_1.afnh().aqbp(), A_1.__n7a61b53701befdae0eeeffae());
		}

		float overlapRatio = A_2.__n4ec9599fc203d176a301536c() / 100f;
		float gapRatio = A_2.__n4523540f1504cd17100c4835() / 100f;
		ArrayList result = new ArrayList();
		int categoryCount = categories.Count;
		Affine2D baseDate = categoryAxis.__nd4735e3a265e16eee03f5971();
		int minimum = (int)categoryAxis.__nf5ca38f748a1d6eaf726b8a4();
		int maximum = (int)categoryAxis.__nb17ef6d19c7a5b1ee83b907c();

		int slotCount;
		// When either flag holds, both ends of the axis get a slot, so min 0 and max 4 gives 5
		// slots. Otherwise 4 slots, at least 1, and bars are later shifted back half a slot.
		if (categoryAxis.__n5feceb66ffc86f38d952786c() || A_1.__ne29c9c180c6279b0b02abd6a())
		{
			slotCount = LabelLayout.GetDateDifference(baseDate, maximum, minimum, A_1.__n7a61b53701befdae0eeeffae()) + 1;
		}
		else
		{
			slotCount = LabelLayout.GetDateDifference(baseDate, maximum, minimum, A_1.__n7a61b53701befdae0eeeffae());
			if (slotCount == 0)
				slotCount = 1;
		}

		double slotHeight = (double)A_3.Height / (double)slotCount;
		ArrayList segments = new ArrayList();
		for (int index = 0; index < categoryCount; index++)
		{
			DataPoint point = A_2.mbw().GetSeries(index);
			// Bars share the slot with overlap and gap. For example, with 3 bars, overlap 0, gap
			// 150% and slotHeight 90, the divisor is 3 - 0 + 1.5 = 4.5, giving barHeight 20 and
			// gapHeight 30.
			float barHeight = (float)(slotHeight / (barCount - overlapRatio * (barCount - 1) + gapRatio));
			float overlapHeight = barHeight * overlapRatio;
			float gapHeight = barHeight * gapRatio;
			int categoryValue = int.Parse(categories[index].ToString());
			categoryValue = LabelLayout.TruncateDateToUnit(baseDate, categoryValue, A_1.__n7a61b53701befdae0eeeffae());
			int offset = LabelLayout.GetDateDifference(baseDate, categoryValue, minimum, A_1.__n7a61b53701befdae0eeeffae());
			float slotOffset = (float)(slotHeight * offset);
			if (!categoryAxis.__n5feceb66ffc86f38d952786c() && !A_1.__ne29c9c180c6279b0b02abd6a())
				slotOffset -= (float)(slotHeight / 2d);

			float top;
			// Without the reversal flag, rows grow upward from the bottom of A_3. With it, they
			// grow downward from the top.
			if (!categoryAxis.__n44cb730c420480a0477b505a())
				top = A_3.Y + A_3.Height - barHeight - slotOffset - gapHeight / 2f;
			else
				top = (float)(A_3.Y + slotOffset + gapHeight / 2f);

			IList barSeries = seriesList.aqbq(orientation, new TokenKind3[] { barKind });
			int seriesIndex = seriesList.aqbq(A_2, orientation, new TokenKind3[] { barKind });
			// A series absent from the bar list stops the layout and returns the entries built so
			// far, with no further segments appended.
			if (seriesIndex == -1)
				return result;

			int seriesId = A_2.mch();
			if (!categoryAxis.__n44cb730c420480a0477b505a())
				top -= seriesIndex * (barHeight - overlapHeight);
			else
				top += seriesIndex * (barHeight - overlapHeight);

			ArrayList segment = new ArrayList();
			if (point != null)
			{
				double value = point.__n8527a891e224136950ff32ca();
				double stackEnd = value;
				double total = 0d;
				// stackEnd starts at this value and adds earlier same-sign values in series order.
				// It marks the far end of this bar within its positive or negative stack.
				if (value >= 0d)
				{
					for (int j = 0; j < seriesIndex; j++)
					{
						DataPoint other = ((ChartSeries2)barSeries[j]).mbw().GetSeries(index);
						if (other != null)
						{
							double otherValue = other.__n8527a891e224136950ff32ca();
							if (otherValue > 0d)
								stackEnd += otherValue;
						}
					}
				}
				else
				{
					for (int j = 0; j < seriesIndex; j++)
					{
						DataPoint other = ((ChartSeries2)barSeries[j]).mbw().GetSeries(index);
						if (other != null)
						{
							double otherValue = other.__n8527a891e224136950ff32ca();
							if (otherValue <= 0d)
								stackEnd += otherValue;
						}
					}
				}

				// The total uses absolute values from every bar series in the category. Widths are
				// therefore shares of the whole category, and a zero total leaves the bar empty.
				for (int j = 0; j < barSeries.Count; j++)
				{
					DataPoint other = ((ChartSeries2)barSeries[j]).mbw().GetSeries(index);
					if (other != null)
					{
						double otherValue = other.__n8527a891e224136950ff32ca();
						total += Math.Abs(otherValue);
					}
				}

				float width = 0f;
				float left = 0f;
				if (total != 0d)
				{
					// For example, value 20, total 80, axis range 100 and plot width 400 give
					// 20*100/80 = 25 percent, then 25/100*400 = 100 pixels.
					width = (float)Math.Abs(value) * 100f / (float)total / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * A_3.Width;
					left = (float)Math.Abs(stackEnd) * 100f / (float)total / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * A_3.Width;
				}
				bool isEmpty = width == 0f;

				Accumulator errorBar = A_2.mbq();
				PointF anchor = new PointF(A_4, top + barHeight / 2f);
				double plus = 0d;
				double minus = 0d;
				float plusLength = 0f;
				float minusLength = 0f;
				// Error amounts come from per-point lists (0 past their end), a fixed value, or a
				// percentage of |value|. They are rescaled by the same total and axis range as the
				// bar.
				if (errorBar != null)
				{
					switch (errorBar.__ne7f6c011776e8db7cd330b54())
					{
						case LabelPosition.Custom:
							plus = errorBar.__n4b227777d4dd1fc61c6f884f().Count > index ? errorBar.awme(errorBar.__n4b227777d4dd1fc61c6f884f()[index]) : 0d;
							minus = errorBar.__nef2d127de37b942baad06145().Count > index ? errorBar.awme(errorBar.__nef2d127de37b942baad06145()[index]) : 0d;
							break;
						case LabelPosition.Fixed:
							plus = errorBar.__nd4735e3a265e16eee03f5971();
							minus = plus;
							break;
						case LabelPosition.Percentage:
							plus = errorBar.__nd4735e3a265e16eee03f5971() * Math.Abs(value) / 100d;
							minus = plus;
							break;
					}
					minus = total != 0d ? minus * 100d / total : 0d;
					plus = total != 0d ? plus * 100d / total : 0d;
					plusLength = (float)plus / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * A_3.Width;
					minusLength = (float)minus / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * A_3.Width;
					// The anchor moves from the baseline to the stack end, mirrored for negative
					// values and for the value axis flag.
					if (valueAxis.__n44cb730c420480a0477b505a())
					{
						if (value < 0d)
							anchor.X += left;
						else
							anchor.X -= left;
					}
					else
					{
						if (value < 0d)
							anchor.X -= left;
						else
							anchor.X += left;
					}
					errorBar.awme(anchor, plusLength, minusLength);
				}

				// left is turned from a stack distance into the rectangle's left edge. The bar
				// spans back from the stack end toward the baseline by its own width.
				if (valueAxis.__n44cb730c420480a0477b505a())
					left = value >= 0d ? A_4 - left : A_4 + left - width;
				else
					left = value >= 0d ? A_4 + left - width : A_4 - left;

				RectangleF rect = new RectangleF(left, top, width, barHeight);
				// The rectangle is clipped vertically to A_3. Bars entirely outside it
				// horizontally are skipped, and partially outside ones are trimmed on the side
				// that overflows.
				if (rect.Y < A_3.Y)
				{
					rect.Height -= A_3.Y - rect.Y;
					rect.Y = A_3.Y;
				}
				if (rect.Bottom > A_3.Bottom + 1)
					rect.Height -= rect.Bottom - A_3.Bottom;

				if (rect.Right >= A_3.X && rect.Left <= A_3.Right)
				{
					if (rect.X < A_3.X)
					{
						rect.Width -= A_3.X - rect.X;
						rect.X = A_3.X;
					}
					else if (rect.Right > A_3.Right)
					{
						rect.Width -= rect.Right - A_3.Right;
					}

					// Only bars keeping roughly a third of their height are drawn or recorded.
					// With barHeight 19, the limit is 18/3 = 6, so a clipped height of 5 still
					// passes.
					if (rect.Height + 1f >= (barHeight - 1f) / 3f)
					{
						// Zero-width bars still yield a label entry even though nothing is drawn.
						if (!isEmpty)
							DrawCell(A_0, point, rect, A_1.__n7902699be42c8a8e46fbbb45(A_2.__n0b918943df0962bc7a1824c0()).tqn(seriesId), A_4, valueAxis);

						object[] entry = new object[4];
						bool rightSide;
						// rightSide is false when the bar's centre lies left of the baseline. It
						// is true for any other nonzero value, and a zero value falls back to the
						// value axis flag.
						if (rect.X + rect.Width / 2f < A_4)
							rightSide = false;
						else if (value != 0d)
							rightSide = true;
						else
							rightSide = !valueAxis.__n44cb730c420480a0477b505a();

						entry[0] = seriesId;
						entry[1] = index;
						entry[2] = rect;
						entry[3] = rightSide;
						if (!point.__n5feceb66ffc86f38d952786c())
							result.Add(entry);

						// segment collects rect/rightSide pairs only when the series flag is set.
						// AppendSegment is still called for every category, even when segment is
						// empty.
						if (A_2.__nc6f3ac57944a531490cd3990())
						{
							segment.Add(rect);
							segment.Add(rightSide);
						}
					}
				}
			}
			AppendSegment(A_0, A_2, ref segments, segment);
		}
		return result;
	}

	/// <summary>
	/// A_3 is subtracted from each scaled value as the column's base, and A_4 is the number of
	/// categories. Points that are null, or that have either flag set, get no column or label.
	/// </summary>
	internal static void LayoutColumns(RenderContext3 A_0, ChartData2 A_1, float A_2, double A_3, int A_4)
	{
		SeriesCollection seriesList = A_1.afnh();
		int seriesCount = seriesList.Count;
		AxisScale valueAxis = A_1.afnj();
		AxisScale categoryAxis = A_1.__n4a44dc15364204a80fe80e90();
		if (categoryAxis.__n4e07408562bedb8b60ce05c1() == Direction.Date)
		{
			PlaceItems(A_0, A_1, A_2, A_3);
			return;
		}

		ArrayList labels = new ArrayList();
		// slotWidth divides the hci extent by the category count. Columns for series j sit j bar
		// widths into their slot after half the gap.
		float slotWidth = A_1.afnn().hci() / A_4;
		float barWidth = A_1.afnn().hcb(true, A_4, seriesCount);
		float depth = A_1.afnn().hck();
		float gapWidth = barWidth * A_1.__n670671cd97404156226e5079() / 100f;
		for (int category = 0; category < A_4; category++)
		{
			ArrayList series = seriesList.aqby();
			for (int j = 0; j < series.Count; j++)
			{
				ChartSeries2 current = (ChartSeries2)series[j];
				int seriesId = current.mch();
				float shift = j * barWidth;
				float position = slotWidth * category + gapWidth / 2f + shift;
				// Positions are measured back from hcf, so later slots and series move toward
				// smaller coordinates.
				position = A_1.afnn().hcf() - position;
				SeriesCollection2 points = current.mbw();
				int pointIndex = category;
				// The reversal flag reads points in reverse category order while the slot position
				// keeps the loop order.
				if (categoryAxis.__n44cb730c420480a0477b505a())
					pointIndex = A_4 - 1 - pointIndex;

				DataPoint point = points.GetSeries(pointIndex);
				if (point == null || point.__n5feceb66ffc86f38d952786c() || point.wvr())
					continue;

				double scaled = valueAxis.__ne7f6c011776e8db7cd330b54(point.__n8527a891e224136950ff32ca());
				// length is the column's share of the value axis range scaled to hcg. For example,
				// scaled 30, A_3 0, range 100 and hcg 200 give 60, negated when the value axis
				// flag is set.
				float length = (float)(scaled - A_3) / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * A_1.afnn().hcg();
				if (valueAxis.__n44cb730c420480a0477b505a())
					length = -length;

				RenderLabelLayout(A_0, point, A_1, position, barWidth, depth, A_2, length, double.NaN);
				PointF anchor = ComputeCalloutAnchor(A_1, position, barWidth, depth, A_2, length);
				labels.Add(new object[] { seriesId, pointIndex, anchor });
			}
		}
		DrawLabels(A_0, A_1, labels);
	}

	/// <summary>
	/// Date category axes place columns by each category's date offset from the axis minimum rather
	/// than by list position. Slots cover both ends of the axis range.
	/// </summary>
	private static void PlaceItems(RenderContext3 A_0, ChartData2 A_1, float A_2, double A_3)
	{
		SeriesCollection seriesList = A_1.afnh();
		LayoutMetrics metrics = A_1.afnn();
		int seriesCount = seriesList.Count;
		AxisScale valueAxis = A_1.afnj();
		AxisScale categoryAxis = A_1.__n4a44dc15364204a80fe80e90();
		ArrayList labels = new ArrayList();
		int maximum = (int)categoryAxis.__nb17ef6d19c7a5b1ee83b907c();
		int minimum = (int)categoryAxis.__nf5ca38f748a1d6eaf726b8a4();
		Affine2D baseDate = categoryAxis.__nd4735e3a265e16eee03f5971();
		int slotCount = LabelLayout.GetDateDifference(baseDate, maximum, minimum, A_1.__n7a61b53701befdae0eeeffae()) + 1;
		float slotWidth = metrics.hci() / slotCount;
		float barWidth = A_1.afnn().hcb(true, slotCount, seriesCount);
		float depth = A_1.afnn().hck();
		float gapWidth = barWidth * A_1.__n670671cd97404156226e5079() / 100f;
		ArrayList categories = LayoutCalculator.CollectDescendants((IList)A_1.afnh().aqbp(), A_1.__n7a61b53701befdae0eeeffae());
		int categoryCount = categories.Count;
		for (int category = 0; category < categoryCount; category++)
		{
			// When the reversal flag is set, the category value, its slot offset and the point
			// index are all mirrored, so they still refer to the same original category.
			int categoryValue = int.Parse(categories[categoryAxis.__n44cb730c420480a0477b505a() ? categoryCount - 1 - category : category].ToString());
			categoryValue = LabelLayout.TruncateDateToUnit(baseDate, categoryValue, A_1.__n7a61b53701befdae0eeeffae());
			int offset = LabelLayout.GetDateDifference(baseDate, categoryValue, (int)categoryAxis.__nf5ca38f748a1d6eaf726b8a4(), A_1.__n7a61b53701befdae0eeeffae());
			if (categoryAxis.__n44cb730c420480a0477b505a())
				offset = slotCount - 1 - offset;
			float slotOffset = (float)(slotWidth * offset);
			float position = slotOffset + gapWidth / 2f;
			// The added barWidth is removed before the first series is placed. Series j then lands
			// j bar widths before the slot start, matching LayoutColumns.
			position = A_1.afnn().hcf() - position + barWidth;
			IList series = seriesList.aqby();
			for (int j = 0; j < series.Count; j++)
			{
				ChartSeries2 current = (ChartSeries2)series[j];
				int seriesId = current.mch();
				float shift = barWidth;
				position -= shift;
				SeriesCollection2 points = current.mbw();
				int pointIndex = category;
				if (categoryAxis.__n44cb730c420480a0477b505a())
					pointIndex = categoryCount - 1 - pointIndex;

				DataPoint point = points.GetSeries(pointIndex);
				if (point == null || point.__n5feceb66ffc86f38d952786c() || point.wvr())
					continue;

				double scaled = valueAxis.__ne7f6c011776e8db7cd330b54(point.__n8527a891e224136950ff32ca());
				float length = (float)(scaled - A_3) / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * A_1.afnn().hcg();
				if (valueAxis.__n44cb730c420480a0477b505a())
					length = -length;

				RenderLabelLayout(A_0, point, A_1, position, barWidth, depth, A_2, length, double.NaN);
				PointF anchor = ComputeCalloutAnchor(A_1, position, barWidth, depth, A_2, length);
				labels.Add(new object[] { seriesId, pointIndex, anchor });
			}
		}
		// All collected anchors are drawn together after every column has been rendered.
		DrawLabels(A_0, A_1, labels);
	}
}
