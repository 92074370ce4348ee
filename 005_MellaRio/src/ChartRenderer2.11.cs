internal partial struct ChartRenderer2 {
	/// <summary>
	/// Lays out one series' bars as a 100% stack and returns one object[5] entry per kept bar:
	/// series order, category index, clipped RectangleF, categoryRange and the label-above flag.
	/// Each category gets a slot, and each series gets a bar shifted by its index in the stack.
	/// Heights are this point's share of the category's absolute total. Returns an empty list if
	/// the series is not found in the stack.
	/// </summary>
	private static System.Collections.ArrayList LayoutBars(RenderContext context, DataSeries series, System.Drawing.Rectangle bounds) {
		ChartModel2 model = series.muv();
		AxisKind axisKind = series.mvm();
		TokenKind chartKind = TokenKind.Stacked100;
		SeriesCollection seriesList = model.ahbx();
		// Both settings are percentages, so 50 becomes 0.5.
		float overlapRatio = series.__n4ec9599fc203d176a301536c() / 100f;
		float gapRatio = series.__n4523540f1504cd17100c4835() / 100f;
		ValueRange categoryRange;
		ValueRange valueRange;
		int seriesCount;
		System.Collections.ArrayList categories;
		if (axisKind == AxisKind.Primary) {
			categoryRange = model.__n4a44dc15364204a80fe80e90();
			valueRange = model.ahbz();
			seriesCount = seriesList.arxs(AxisKind.Primary, chartKind);
			categories = ChartLayoutHelper.CollectChildLists((System.Collections.IList)model.ahbx().arxp(), series.muv().__n7a61b53701befdae0eeeffae());
		} else {
			categoryRange = model.ahbt();
			valueRange = model.ahca();
			seriesCount = seriesList.arxs(AxisKind.Secondary, chartKind);
			categories = ChartLayoutHelper.CollectChildLists((System.Collections.IList)model.ahbx().arxr(), series.muv().__n7a61b53701befdae0eeeffae());
		}

		float baseline = 0f;
		// Pixel row of the value baseline. With __nb17ef6d19c7a5b1ee83b907c() = 100,
		// __nf5ca38f748a1d6eaf726b8a4() = 0, Y = 100 and Height = 200, the true branch gives 300 -
		// 100/100*200 = 100 and the false branch gives 100 + 200 = 300.
		if (valueRange.__n44cb730c420480a0477b505a()) {
			baseline = bounds.Bottom - (float)valueRange.__nb17ef6d19c7a5b1ee83b907c() / (float)(valueRange.__nb17ef6d19c7a5b1ee83b907c() - valueRange.__nf5ca38f748a1d6eaf726b8a4()) * bounds.Height;
		} else {
			baseline = bounds.Y + (float)valueRange.__nb17ef6d19c7a5b1ee83b907c() / (float)(valueRange.__nb17ef6d19c7a5b1ee83b907c() - valueRange.__nf5ca38f748a1d6eaf726b8a4()) * bounds.Height;
		}

		valueRange.__nf5ca38f748a1d6eaf726b8a4();
		valueRange.__nb17ef6d19c7a5b1ee83b907c();
		System.Collections.ArrayList result = new System.Collections.ArrayList();
		int categoryCount = categories.Count;
		ScaleInfo scale = categoryRange.__nd4735e3a265e16eee03f5971();
		int minimum = (int)categoryRange.__nf5ca38f748a1d6eaf726b8a4();
		int maximum = (int)categoryRange.__nb17ef6d19c7a5b1ee83b907c();
		int slotCount = 0;
		// The +1 branch adds a slot; the other branch forces at least one slot so the division
		// below cannot be by zero.
		if (categoryRange.__n5feceb66ffc86f38d952786c() || model.__ne29c9c180c6279b0b02abd6a()) {
			slotCount = LabelLayout2.CountYearsBetween(scale, maximum, minimum, series.muv().__n7a61b53701befdae0eeeffae()) + 1;
		} else {
			slotCount = LabelLayout2.CountYearsBetween(scale, maximum, minimum, series.muv().__n7a61b53701befdae0eeeffae());
			if (slotCount == 0) {
				slotCount = 1;
			}
		}

		double slotWidth = (double)bounds.Width / (double)slotCount;
		System.Collections.ArrayList segments = new System.Collections.ArrayList();
		for (int index = 0; index < categoryCount; index++) {
			DataPoint3 point = series.mvd().owq(index);
			// Bars plus one gap fill the slot, and each overlap takes back part of a bar. Slot
			// 120, 3 series, overlap 0, gap 1 gives 120/4 = 30; overlap 0.5 gives 120/3 = 40.
			float barWidth = (float)(slotWidth / (seriesCount - overlapRatio * (seriesCount - 1) + gapRatio));
			float overlapWidth = barWidth * overlapRatio;
			float gapWidth = barWidth * gapRatio;
			// A category that is not an integer string throws FormatException here.
			int category = int.Parse(categories[index].ToString());
			category = LabelLayout2.TruncateToPeriod(scale, category, series.muv().__n7a61b53701befdae0eeeffae());
			int slotIndex = LabelLayout2.CountYearsBetween(scale, category, minimum, series.muv().__n7a61b53701befdae0eeeffae());
			float slotOffset = (float)(slotWidth * slotIndex);
			// Without either flag, the group is pulled back by half a slot around the slot
			// position.
			if (!categoryRange.__n5feceb66ffc86f38d952786c() && !model.__ne29c9c180c6279b0b02abd6a()) {
				slotOffset -= (float)(slotWidth / 2d);
			}

			float left = 0f;
			// When the category flag is set, bars are placed from the right edge inward; otherwise
			// from the left. Either way there is half a gap and a 1 px inset.
			if (categoryRange.__n44cb730c420480a0477b505a()) {
				left = bounds.X + bounds.Width - slotOffset - gapWidth / 2f - barWidth - 1f;
			} else {
				left = bounds.X + slotOffset + gapWidth / 2f + 1f;
			}

			TokenKind[] stackKinds = new TokenKind[1];
			stackKinds[0] = chartKind;
			System.Collections.IList stackedSeries = seriesList.arxq(axisKind, stackKinds);
			TokenKind[] indexKinds = new TokenKind[1];
			indexKinds[0] = chartKind;
			int seriesIndex = seriesList.arxq(series, axisKind, indexKinds);
			// Returning here also discards entries already added for earlier categories.
			if (seriesIndex == -1) {
				return new System.Collections.ArrayList();
			}

			int seriesOrder = series.mvo();
			// Each earlier series shifts this bar by barWidth minus the overlap, so an overlap
			// ratio of 1 puts all bars at the same x.
			if (categoryRange.__n44cb730c420480a0477b505a()) {
				left -= seriesIndex * (barWidth - overlapWidth);
			} else {
				left += seriesIndex * (barWidth - overlapWidth);
			}

			System.Collections.ArrayList pending = new System.Collections.ArrayList();
			if (point != null) {
				double value = point.__n8527a891e224136950ff32ca();
				double stackTotal = value;
				double absoluteTotal = 0d;
				// stackTotal adds the earlier series' values of the same sign. With values 10, -5,
				// 20 at this index, series 2 gets 20 + 10 = 30. A zero value stacks with the
				// positives.
				if (value >= 0d) {
					for (int below = 0; below < seriesIndex; below++) {
						DataPoint3 belowPoint = ((DataSeries)stackedSeries[below]).mvd().owq(index);
						if (belowPoint != null) {
							double belowValue = belowPoint.__n8527a891e224136950ff32ca();
							if (belowValue > 0d) {
								stackTotal += belowValue;
							}
						}
					}
				} else {
					for (int below = 0; below < seriesIndex; below++) {
						DataPoint3 belowPoint = ((DataSeries)stackedSeries[below]).mvd().owq(index);
						if (belowPoint != null) {
							double belowValue = belowPoint.__n8527a891e224136950ff32ca();
							if (belowValue <= 0d) {
								stackTotal += belowValue;
							}
						}
					}
				}

				// Sums the magnitudes of every stacked series at this index, 35 in the example
				// above.
				for (int other = 0; other < stackedSeries.Count; other++) {
					DataPoint3 otherPoint = ((DataSeries)stackedSeries[other]).mvd().owq(index);
					if (otherPoint != null) {
						double otherValue = otherPoint.__n8527a891e224136950ff32ca();
						absoluteTotal += System.Math.Abs(otherValue);
					}
				}

				// Skipping here also skips MergeSegments for this category.
				if (absoluteTotal == 0d) {
					continue;
				}

				// Converts to percent of the total, then to pixels across the value span. 20/35 is
				// 57.14%; with span 100 and Height 200 that is 114.3 px. top is the far end of the
				// stack: 30/35 gives 171.4 px from the baseline.
				float barHeight = (float)System.Math.Abs(value) * 100f / (float)absoluteTotal / (float)(valueRange.__nb17ef6d19c7a5b1ee83b907c() - valueRange.__nf5ca38f748a1d6eaf726b8a4()) * bounds.Height;
				float top = (float)System.Math.Abs(stackTotal) * 100f / (float)absoluteTotal / (float)(valueRange.__nb17ef6d19c7a5b1ee83b907c() - valueRange.__nf5ca38f748a1d6eaf726b8a4()) * bounds.Height;
				bool isEmpty = barHeight == 0f;
				Axis errorBar = series.mux();
				if (errorBar != null && errorBar.__n4e07408562bedb8b60ce05c1() != ScaleKind.None && !point.__n5feceb66ffc86f38d952786c()) {
					// The error bar starts at the bar centre on the baseline and is moved below to
					// the far end of the stack.
					System.Drawing.PointF anchor = new System.Drawing.PointF(left + barWidth / 2f, baseline);
					double minusAmount = 0d;
					double plusAmount = 0d;
					// Custom reads per-index amounts only when each list is long enough, otherwise
					// 0. Fixed uses one amount for both sides. Percent takes that amount as a
					// percent of |value|. Other kinds leave both at 0.
					switch (errorBar.__ne7f6c011776e8db7cd330b54()) {
					case LabelPosition.Custom:
						if (errorBar.__n4b227777d4dd1fc61c6f884f().Count > index) {
							minusAmount = errorBar.aykn(errorBar.__n4b227777d4dd1fc61c6f884f()[index]);
						}

						if (errorBar.__nef2d127de37b942baad06145().Count > index) {
							plusAmount = errorBar.aykn(errorBar.__nef2d127de37b942baad06145()[index]);
						}

						break;
					case LabelPosition.Fixed:
						minusAmount = errorBar.__nd4735e3a265e16eee03f5971();
						plusAmount = minusAmount;
						break;
					case LabelPosition.Percent:
						minusAmount = errorBar.__nd4735e3a265e16eee03f5971() * System.Math.Abs(value) / 100d;
						plusAmount = minusAmount;
						break;
					}

					// Error amounts get the same percent-of-total scaling as the bar height.
					plusAmount = absoluteTotal != 0d ? plusAmount * 100d / absoluteTotal : 0d;
					minusAmount = absoluteTotal != 0d ? minusAmount * 100d / absoluteTotal : 0d;
					float minusLength = (float)minusAmount / (float)(valueRange.__nb17ef6d19c7a5b1ee83b907c() - valueRange.__nf5ca38f748a1d6eaf726b8a4()) * bounds.Height;
					float plusLength = (float)plusAmount / (float)(valueRange.__nb17ef6d19c7a5b1ee83b907c() - valueRange.__nf5ca38f748a1d6eaf726b8a4()) * bounds.Height;
					if (valueRange.__n44cb730c420480a0477b505a()) {
						if (value < 0d) {
							anchor.Y -= top;
						} else {
							anchor.Y += top;
						}
					} else {
						if (value < 0d) {
							anchor.Y += top;
						} else {
							anchor.Y -= top;
						}
					}

					errorBar.aykn(anchor, minusLength, plusLength);
				}

				// Turns the distance from the baseline into the rectangle's top y. Positive and
				// negative values grow in opposite directions, and the value-range flag swaps
				// which direction is which.
				if (valueRange.__n44cb730c420480a0477b505a()) {
					if (value < 0d) {
						top = baseline - top;
					} else {
						top = baseline + top - barHeight;
					}
				} else {
					if (value < 0d) {
						top = baseline + top - barHeight;
					} else {
						top = baseline - top;
					}
				}

				// Taking a pixel off here cancels the +1 added to the rectangle height below.
				if (point.ydu().aykb()) {
					barHeight--;
				}

				System.Drawing.RectangleF rect = new System.Drawing.RectangleF(left, top, barWidth, barHeight + 1f);
				// Clips the top to the bounds. The bottom may overhang by one pixel before it is
				// clipped to Bottom.
				if (rect.Y < bounds.Y) {
					rect.Height -= bounds.Y - rect.Y;
					rect.Y = (float)bounds.Y;
				}

				if (rect.Bottom > bounds.Bottom + 1) {
					rect.Height -= rect.Bottom - bounds.Bottom;
				}

				// Only bars that touch the bounds horizontally are kept. Only one side is clipped,
				// left taking precedence.
				if (rect.Right >= bounds.X && rect.Left <= bounds.Right) {
					if (rect.X < bounds.X) {
						rect.Width -= bounds.X - rect.X;
						rect.X = (float)bounds.X;
					} else if (rect.Right > bounds.Right) {
						rect.Width -= rect.Right - bounds.Right;
					}

					// Keeps a bar only if enough of it stays visible. For barWidth 31, the clipped
					// width plus 1 must be at least 10.
					if (rect.Width + 1f >= (barWidth - 1f) / 3f) {
						if (!isEmpty && !point.__n5feceb66ffc86f38d952786c()) {
							DrawLabelCell(context, point, rect, model.__n7902699be42c8a8e46fbbb45(series.__n0b918943df0962bc7a1824c0()).uno(seriesOrder), baseline, valueRange);
						}

						object[] entry = new object[5];
						bool labelAbove = false;
						// A bar whose centre lies above the baseline labels above. Other nonzero
						// values label below, and a zero value follows the value-range flag.
						if (rect.Y + rect.Height / 2f < baseline) {
							labelAbove = true;
						} else if (value != 0d) {
							labelAbove = false;
						} else {
							labelAbove = !valueRange.__n44cb730c420480a0477b505a();
						}

						entry[0] = (object)seriesOrder;
						entry[1] = (object)index;
						entry[2] = (object)rect;
						entry[3] = categoryRange;
						entry[4] = (object)labelAbove;
						if (!point.__n5feceb66ffc86f38d952786c()) {
							result.Add((object)entry);
						}

						// Rectangles and label flags are queued in pairs for MergeSegments, which
						// receives them after each category.
						if (series.__nc6f3ac57944a531490cd3990()) {
							pending.Add((object)rect);
							pending.Add((object)labelAbove);
						}
					}
				}
			}

			MergeSegments(context, series, ref segments, pending);
		}

		return result;
	}
}
