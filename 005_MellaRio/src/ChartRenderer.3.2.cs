internal partial struct ChartRenderer {
	/// <summary>
	/// Lays out the horizontal bars of one series and returns one object[4] per drawn, non-zero
	/// bar: series index, point index, the clipped RectangleF and whether the bar extends right of
	/// originX. Error bars and connectors are drawn as a side effect while each point is placed.
	/// </summary>
	private static System.Collections.ArrayList LayoutSeries(ShapeContext context, ChartModel chart, ChartElement series, System.Drawing.Rectangle plotArea, float originX) {
		AxisKind axisKind = series.aeke();
		CellType cellType = CellType.Bar;
		AxisCollection axes = chart.aioo();
		AxisScale categoryScale;
		AxisScale valueScale;
		int seriesCount;
		System.Collections.ArrayList categories;
		// The series' axis kind picks which category scale, value scale, series count and category
		// list are used; everything below works on those.
		if (axisKind == AxisKind.Primary) {
			categoryScale = chart.aioj();
			valueScale = chart.aioq();
			seriesCount = axes.nbz(AxisKind.Primary, cellType);
			categories = ArrayHelper2.avkx(
			    chart.aioo().nbw(),
			    chart.__n9f14025af0065b30e47e23eb());
		} else {
			categoryScale = chart.aiok();
			valueScale = chart.aior();
			seriesCount = axes.nbz(AxisKind.Secondary, cellType);
			categories = ArrayHelper2.avkx(
			    chart.aioo().nby(),
			    chart.__n9f14025af0065b30e47e23eb());
		}
		valueScale.__nf5ca38f748a1d6eaf726b8a4();
		valueScale.__nb17ef6d19c7a5b1ee83b907c();
		// Both settings arrive as percentages and become fractions, so 50 becomes 0.5.
		float overlap = series.__n4ec9599fc203d176a301536c() / 100f;
		float gapWidth = series.__n4523540f1504cd17100c4835() / 100f;
		System.Collections.ArrayList result = new System.Collections.ArrayList();
		int pointCount = categories.Count;
		AxisInfo baseUnit = categoryScale.__nd4735e3a265e16eee03f5971();
		int minCategory = (int)categoryScale.__nf5ca38f748a1d6eaf726b8a4();
		int maxCategory = (int)categoryScale.__nb17ef6d19c7a5b1ee83b907c();
		int slotCount;
		// When either flag is set, bars sit between tick marks, so the category span gets one
		// extra slot. Otherwise the span itself is used and raised to at least 1, so slotHeight
		// never divides by zero.
		if (categoryScale.__n5feceb66ffc86f38d952786c() || chart.__n624b60c58c9d8bfb6ff1886c()) {
			slotCount = LayoutMath.srb(
			    baseUnit,
			    maxCategory,
			    minCategory,
			    chart.__n9f14025af0065b30e47e23eb()) + 1;
		} else {
			slotCount = LayoutMath.srb(
			    baseUnit,
			    maxCategory,
			    minCategory,
			    chart.__n9f14025af0065b30e47e23eb());
			if (slotCount == 0) {
				slotCount = 1;
			}
		}
		// For example, a plot 300 high with 3 slots gives slotHeight 100.
		double slotHeight = (double)plotArea.Height / (double)slotCount;
		System.Collections.ArrayList connectorPoints = new System.Collections.ArrayList();
		for (int index = 0; index < pointCount; index++) {
			DataPoint point = series.aejt().fzi(index);
			// Each slot holds seriesCount bars, minus the overlapped parts, plus one gap. With
			// slotHeight 100, two series, overlap 0 and gapWidth 1.5, barHeight is 100 / 3.5 ≈
			// 28.57 and gapHeight ≈ 42.86.
			float barHeight = (float)(slotHeight / (seriesCount - overlap * (seriesCount - 1) + gapWidth));
			float overlapHeight = barHeight * overlap;
			float gapHeight = barHeight * gapWidth;
			// Each category entry must print as an integer, or int.Parse throws.
			int category = int.Parse(
			    categories[index].ToString());
			category = LayoutMath.sqz(
			    baseUnit,
			    category,
			    chart.__n9f14025af0065b30e47e23eb());
			int slot = LayoutMath.srb(
			    baseUnit,
			    category,
			    minCategory,
			    chart.__n9f14025af0065b30e47e23eb());
			float categoryOffset = (float)(slotHeight * slot);
			// Without the between-ticks mode, the slot is pulled back half a slot so the bar group
			// centres on its tick.
			if (!categoryScale.__n5feceb66ffc86f38d952786c() && !chart.__n624b60c58c9d8bfb6ff1886c()) {
				categoryOffset -= (float)(slotHeight / 2d);
			}
			float barTop;
			// The category scale's __n2c624232cdd221771294dfbb flag decides whether slots run down
			// from plotArea.Y or up from the bottom edge.
			if (categoryScale.__n2c624232cdd221771294dfbb()) {
				barTop = (float)(plotArea.Y + categoryOffset + gapHeight / 2f);
			} else {
				barTop = plotArea.Y + plotArea.Height - barHeight - categoryOffset - gapHeight / 2f;
			}
			System.Collections.IList stackedSeries = axes.nbx(axisKind, new CellType[] { cellType });
			int seriesPosition = axes.nbx(series, axisKind, new CellType[] { cellType });
			// A series not found in the axis group yields an empty list, dropping any entries
			// already collected.
			if (seriesPosition == -1) {
				return new System.Collections.ArrayList();
			}
			int seriesIndex = series.aekh();
			if (categoryScale.__n2c624232cdd221771294dfbb()) {
				// Each series earlier in the group shifts this bar by one bar height less the
				// overlapped part.
				barTop += seriesPosition * (barHeight - overlapHeight);
			} else {
				barTop -= seriesPosition * (barHeight - overlapHeight);
			}
			System.Collections.ArrayList connectorInfo = new System.Collections.ArrayList();
			if (point != null) {
				double value = point.__n8527a891e224136950ff32ca();
				double stackedValue = value;
				// Stacking adds only earlier values of the same sign at this index. For value 5
				// with earlier values 3 and -2, stackedValue is 8. A negative value also takes in
				// earlier zeros.
				if (value >= 0d) {
					for (int stackIndex = 0; stackIndex < seriesPosition; stackIndex++) {
						DataPoint stackedPoint = ((ChartElement)stackedSeries[stackIndex]).aejt()
						    .fzi(index);
						if (stackedPoint != null) {
							double stackedPointValue = stackedPoint.__n8527a891e224136950ff32ca();
							if (stackedPointValue > 0d) {
								stackedValue += stackedPointValue;
							}
						}
					}
				} else {
					for (int stackIndex = 0; stackIndex < seriesPosition; stackIndex++) {
						DataPoint stackedPoint = ((ChartElement)stackedSeries[stackIndex]).aejt()
						    .fzi(index);
						if (stackedPoint != null) {
							double stackedPointValue = stackedPoint.__n8527a891e224136950ff32ca();
							if (stackedPointValue <= 0d) {
								stackedValue += stackedPointValue;
							}
						}
					}
				}
				// Lengths scale the absolute value by the value range onto plot width. For value
				// 5, range 0 to 20 and width 400, barWidth is 100.
				float barWidth = (float)System.Math.Abs(
				    value)
				    / (float)(valueScale.__nb17ef6d19c7a5b1ee83b907c()
				    - valueScale.__nf5ca38f748a1d6eaf726b8a4())
				    * plotArea.Width;
				// barLeft first holds the distance from originX to the far end of the stack; it
				// becomes a coordinate further down.
				float barLeft = (float)System.Math.Abs(
				    stackedValue)
				    / (float)(valueScale.__nb17ef6d19c7a5b1ee83b907c()
				    - valueScale.__nf5ca38f748a1d6eaf726b8a4())
				    * plotArea.Width;
				// Zero-width bars still pass through clipping and connector collection but are
				// never added to the result.
				bool isEmpty = false;
				if (barWidth == 0f) {
					isEmpty = true;
				}
				SeriesRenderer errorBars = series.aejn();
				System.Drawing.PointF anchor = new System.Drawing.PointF(
				    originX,
				    barTop + barHeight / 2f);
				double minusError = 0d;
				double plusError = 0d;
				float minusLength = 0f;
				float plusLength = 0f;
				if (errorBars != null) {
					// Custom errors read per-point entries and fall back to 0 when the list is
					// shorter than the point index. Fixed and percentage errors are symmetric.
					switch (errorBars.__ne7f6c011776e8db7cd330b54()) {
					case BarStyle.Custom: {
						double minusValue = 0d;
						if (errorBars.__n4b227777d4dd1fc61c6f884f().Count > index) {
							minusValue = errorBars.vva(errorBars.__n4b227777d4dd1fc61c6f884f()[index]);
						}
						minusError = minusValue;
						double plusValue = 0d;
						if (errorBars.__nef2d127de37b942baad06145().Count > index) {
							plusValue = errorBars.vva(errorBars.__nef2d127de37b942baad06145()[index]);
						}
						plusError = plusValue;
						break;
					}
					case BarStyle.FixedValue:
						minusError = errorBars.__nd4735e3a265e16eee03f5971();
						plusError = minusError;
						break;
					case BarStyle.Percentage:
						minusError = errorBars.__nd4735e3a265e16eee03f5971()
						    * System.Math.Abs(
						    value)
						    / 100d;
						plusError = minusError;
						break;
					}
					minusLength = (float)minusError
					    / (float)(valueScale.__nb17ef6d19c7a5b1ee83b907c()
					    - valueScale.__nf5ca38f748a1d6eaf726b8a4())
					    * plotArea.Width;
					plusLength = (float)plusError
					    / (float)(valueScale.__nb17ef6d19c7a5b1ee83b907c()
					    - valueScale.__nf5ca38f748a1d6eaf726b8a4())
					    * plotArea.Width;
					// The error-bar anchor moves from originX to the stacked end of the bar, in a
					// direction set by the value scale's flag and the value's sign.
					if (valueScale.__n2c624232cdd221771294dfbb()) {
						if (value < 0d) {
							anchor.X += barLeft;
						} else {
							anchor.X -= barLeft;
						}
					} else {
						if (value < 0d) {
							anchor.X -= barLeft;
						} else {
							anchor.X += barLeft;
						}
					}
					errorBars.vva(anchor, minusLength, plusLength);
				}
				// Here the length becomes a left edge. With originX 50, stack length 100 and width
				// 100, unflagged and positive, barLeft is 50 + 100 - 100 = 50.
				if (valueScale.__n2c624232cdd221771294dfbb()) {
					if (value >= 0d) {
						barLeft = originX - barLeft;
					} else {
						barLeft = originX + barLeft - barWidth;
					}
				} else {
					if (value >= 0d) {
						barLeft = originX + barLeft - barWidth;
					} else {
						barLeft = originX - barLeft;
					}
				}
				System.Drawing.RectangleF barRect = new System.Drawing.RectangleF(
				    barLeft,
				    barTop,
				    barWidth,
				    barHeight);
				// Bars are clipped vertically to the plot area; the bottom allows one pixel of
				// slack.
				if (barRect.Y < plotArea.Y) {
					barRect.Height -= plotArea.Y - barRect.Y;
					barRect.Y = plotArea.Y;
				}
				if (barRect.Bottom > plotArea.Bottom + 1) {
					barRect.Height -= barRect.Bottom - plotArea.Bottom;
				}
				// Bars wholly outside the plot horizontally are skipped; overlapping ones are
				// trimmed on one side.
				if (barRect.Right >= plotArea.X && barRect.Left <= plotArea.Right) {
					if (barRect.X < plotArea.X) {
						barRect.Width -= plotArea.X - barRect.X;
						barRect.X = plotArea.X;
					} else if (barRect.Right > plotArea.Right) {
						barRect.Width -= barRect.Right - plotArea.Right;
					}
					// A bar clipped below about a third of its height is dropped. For barHeight
					// 28.57, the clipped height plus 1 must reach about 9.19.
					if (barRect.Height + 1f >= (barHeight - 1f) / 3f) {
						if (!isEmpty) {
							ApplyCellPadding(context, point, barRect, originX, valueScale);
						}
						object[] entry = new object[4];
						bool extendsRight;
						// A bar centred left of originX extends left. A zero value has no
						// direction, so it falls back to the value scale's flag.
						if (barRect.X + barRect.Width / 2f < originX) {
							extendsRight = false;
						} else if (value != 0d) {
							extendsRight = true;
						} else {
							extendsRight = !valueScale.__n2c624232cdd221771294dfbb();
						}
						entry[0] = seriesIndex;
						entry[1] = index;
						entry[2] = barRect;
						entry[3] = extendsRight;
						if (!isEmpty) {
							result.Add(entry);
						}
						// Connector data is collected in pairs of rectangle and direction.
						if (series.__nc6f3ac57944a531490cd3990()) {
							connectorInfo.Add(barRect);
							connectorInfo.Add(extendsRight);
						}
					}
				}
			}
			// Called for every point, even with empty info; connectorPoints is passed by ref, so
			// state carries from one point to the next.
			DrawConnector(context, series, ref connectorPoints, connectorInfo);
		}
		return result;
	}
}
